/*
 * A service agreement written by an author for a user on a service line. It holds status, address
 * and hours status values, support and coordination hours, signed and submitted dates, the body
 * sections and the signees. It is linked to the user, the author and the service line by id and by
 * object.
 */
using System;
using System.Collections.Generic;
using Raldalio.Shared.Enums.ServiceAgreement;

namespace Raldalio.Entity.Entity
{
    public class ServiceAgreementEntity
    {
        public ServiceAgreementEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// Body and Signees start as empty lists, so sections and signees can be added straight
        /// away. The public setters can still replace the lists.
        /// </summary>
        public ServiceAgreementEntity()
        {
            Body = new List<ServiceAgreementBodyEntity>();
            Signees = new List<ServiceAgreementSigneeEntity>();
        }

        public int Id { get; set; }

        public int UserId { get; set; }

        public UserEntity User { get; set; }

        public int AuthorId { get; set; }

        public UserEntity Author { get; set; }

        public DateTime DateCreated { get; set; }

        public ServiceAgreementStatus Status { get; set; }

        public ServiceAgreementAddressStatus AddressStatus { get; set; }

        public ServiceAgreementHoursStatus HoursStatus { get; set; }

        public float SupportHours { get; set; }

        public float CoordinationHours { get; set; }

        /// <summary>
        /// DateSigned and DateSubmitted are non-nullable, so before signing or submission they hold
        /// default(DateTime). Submitted is the separate flag for submission.
        /// </summary>
        public DateTime DateSigned { get; set; }

        public DateTime DateSubmitted { get; set; }

        public bool Submitted { get; set; }

        public int ServiceLineId { get; set; }

        public ServiceLineEntity ServiceLine { get; set; }

        public ICollection<ServiceAgreementBodyEntity> Body { get; set; }

        public ICollection<ServiceAgreementSigneeEntity> Signees { get; set; }
    }
}
