/*
 * A service that property can be issued to, with its name in Value, an address and a phone number.
 * PropertyHistoryEntity refers to it through ServiceId.
 */
namespace Raldalio.Entity.Entity
{
    public class PropertyServicesEntity
    {
        public PropertyServicesEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public string Value { get; set; }

        public string Address { get; set; }

        public string PhoneNumber { get; set; }
    }
}
