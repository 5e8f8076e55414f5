namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// Links one line of an invoice report to one service claim it covers.
    /// </summary>
    public class DirectCreditScheduleReportLineClaimEntity
    {
        public int Id { get; set; }

        public int LineId { get; set; }

        public virtual DirectCreditScheduleReportLineEntity Line { get; set; }

        public int ClaimId { get; set; }

        public virtual ServiceClaimEntity Claim { get; set; }
    }
}
