namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// A mobile device registered to one login.
    /// </summary>
    public class MobileEntity
    {
        public int Id { get; set; }

        public int LoginId { get; set; }

        public virtual LoginEntity Login { get; set; }

        public string PhoneId { get; set; }

        public string PhoneName { get; set; }

        public string Pin { get; set; }

        public bool MobileActive { get; set; }
    }
}
