/*
 * One person who signed a service agreement, with their name, relationship, signature document and
 * signing time. It is linked back to the agreement by ServiceAgreementId.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class ServiceAgreementSigneeEntity
    {
        public ServiceAgreementSigneeEntity()
        {
        }

        /// <summary>
        /// Passes this instance to EntityHelper.ShallowCopyEntity and returns the result typed as
        /// ServiceAgreementSigneeEntity.
        /// </summary>
        public ServiceAgreementSigneeEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int ServiceAgreementId { get; set; }

        public ServiceAgreementEntity ServiceAgreement { get; set; }

        public SigneeDocumentEntity Signature { get; set; }

        public string Name { get; set; }

        public string Relationship { get; set; }

        public DateTime DateTime { get; set; }
    }
}
