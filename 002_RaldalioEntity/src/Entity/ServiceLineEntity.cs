using System;
using System.Collections.Generic;
using Raldalio.Shared.Enums.Service;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One service a client receives: its type, the NASC that referred it, its funding and the
    /// documents that authorise it over time.
    /// </summary>
    public class ServiceLineEntity
    {
        public ServiceLineEntity()
        {
            ServiceDocuments = new List<ServiceDocumentEntity>();
        }

        public ServiceLineEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        public int ServiceTypeId { get; set; }

        public virtual ServiceTypeEntity ServiceType { get; set; }

        public int NASCId { get; set; }

        public virtual NASCEntity NASC { get; set; }

        public string NascCoordinator { get; set; }

        public string NascEmail { get; set; }

        public ServiceLineStatus Status { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public DateTime ReferralDate { get; set; }

        public DateTime LastPlanSubmitted { get; set; }

        public DateTime ExitProcessedDate { get; set; }

        public float CurrentHours { get; set; }

        public float CurrentCoordinationHours { get; set; }

        public virtual ServiceLineFundingEntity Funding { get; set; }

        public virtual ICollection<ServiceDocumentEntity> ServiceDocuments { get; set; }
    }
}
