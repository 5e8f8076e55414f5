/*
 * A car property item. It adds WoFExpiration, registration and service dates and a make/model
 * string to PropertyEntity.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class PropertyCarEntity : PropertyEntity
    {
        public PropertyCarEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// All three dates are non-nullable, so an unknown date is stored as default(DateTime).
        /// </summary>
        public DateTime WoFExpiration { get; set; }

        public DateTime RegistrationDue { get; set; }

        public DateTime ServiceDate { get; set; }

        public string MakeModel { get; set; }
    }
}
