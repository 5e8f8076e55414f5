using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// Links one support claim line of an invoice report to one service claim, and lists the
    /// appointments that make up that claim.
    /// </summary>
    public class SupportClaimReportLineClaimEntity
    {
        public SupportClaimReportLineClaimEntity()
        {
            Appointments = new List<SupportClaimReportLineClaimAppointmentEntity>();
        }

        public int Id { get; set; }

        public int LineId { get; set; }

        public virtual SupportClaimReportLineEntity Line { get; set; }

        public int ClaimId { get; set; }

        public virtual ServiceClaimEntity Claim { get; set; }

        public virtual ICollection<SupportClaimReportLineClaimAppointmentEntity> Appointments { get; set; }
    }
}
