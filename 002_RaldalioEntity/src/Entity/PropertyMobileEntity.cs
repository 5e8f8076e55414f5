/*
 * A mobile phone property item with a serial number, a make/model, and an optional link to the
 * MobileNumberPropertyEntity that holds its number.
 */
namespace Raldalio.Entity.Entity
{
    public class PropertyMobileEntity : PropertyEntity
    {
        public PropertyMobileEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public string SerialNumber { get; set; }

        /// <summary>
        /// Nullable, so a handset may have no number attached.
        /// </summary>
        public int? MobileNumberId { get; set; }

        public MobileNumberPropertyEntity MobileNumber { get; set; }

        public string MakeModel { get; set; }
    }
}
