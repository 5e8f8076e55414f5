namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// A needs assessment and service coordination agency; each one belongs to a funder.
    /// </summary>
    public class NASCEntity
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public int FunderId { get; set; }

        public virtual FunderEntity Funder { get; set; }
    }
}
