namespace Raldalio.Entity.Entity
{
    public class AppointmentColorEntity
    {
        public AppointmentColorEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The colour as a packed 32-bit ARGB value.
        /// </summary>
        public int Argb { get; set; }
    }
}
