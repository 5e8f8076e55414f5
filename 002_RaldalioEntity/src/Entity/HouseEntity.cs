namespace Raldalio.Entity.Entity
{
    public class HouseEntity
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The address as one line of text, not an AddressEntity.
        /// </summary>
        public string Address { get; set; }

        public string Landline { get; set; }

        public string RentalNumber { get; set; }

        public string RentalOwner { get; set; }
    }
}
