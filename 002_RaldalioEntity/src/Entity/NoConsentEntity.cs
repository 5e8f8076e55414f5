using System;

namespace Raldalio.Entity.Entity
{
    [Serializable]
    public class NoConsentEntity
    {
        public NoConsentEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity<NoConsentEntity>(this);
        }

        public int Id { get; set; }
        public int UserId { get; set; }
        public UserEntity User { get; set; }
        public DateTime Date { get; set; }
        public string Name { get; set; }
        public string Relationship { get; set; }
        /// <summary>
        /// Spelled Organization here but Organisation in RaldalioConsentEntity, so mapping code
        /// must use each name.
        /// </summary>
        public string Organization { get; set; }

        public NoConsentEntity()
        {

        }
    }
}
