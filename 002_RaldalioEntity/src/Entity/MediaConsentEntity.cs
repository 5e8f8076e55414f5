/*
 * Records one media consent of a given TypeOfConsent for a user, with the date it was given. Clone
 * delegates to EntityHelper.ShallowCopyEntity.
 */
using System;
using Raldalio.Shared.Enums.Consent;

namespace Raldalio.Entity.Entity
{
    [Serializable]
    public class MediaConsentEntity
    {

        public MediaConsentEntity()
        {

        }

        public MediaConsentEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity<MediaConsentEntity>(this);
        }
        public int Id { get; set; }
        public int UserId { get; set; }
        public UserEntity User { get; set; }
        public DateTime Date { get; set; }
        public TypeOfConsent Type { get; set; }
        /// <summary>
        /// DateWithdrawn is not nullable, so a consent that was never withdrawn reads
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DateWithdrawn { get; set; }
    }
}
