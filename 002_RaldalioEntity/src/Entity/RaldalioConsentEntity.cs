/*
 * Records a named person, with a relationship and an organisation, added as a consent for a user
 * on DateAdded. Clone delegates to EntityHelper.ShallowCopyEntity.
 */
using Raldalio.Shared.Enums.Appointments;
using System;

namespace Raldalio.Entity.Entity
{
    [Serializable]
    public class RaldalioConsentEntity
    {
        public RaldalioConsentEntity()
        {
        }

        public RaldalioConsentEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity<RaldalioConsentEntity>(this);
        }
        public int Id { get; set; }
        public int UserId { get; set; }
        public UserEntity User { get; set; }
        public DateTime DateAdded { get; set; }
        public string Name { get; set; }
        public string Relationship { get; set; }
        public string Organisation { get; set; }
        /// <summary>
        /// DateWithdrawn is not nullable, so a consent that was never withdrawn holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DateWithdrawn { get; set; }
    }
}
