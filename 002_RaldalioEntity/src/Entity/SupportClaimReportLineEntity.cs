using System;
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One support claim line of an invoice report, split into hours and cost per category.
    /// </summary>
    public class SupportClaimReportLineEntity
    {
        public SupportClaimReportLineEntity()
        {
            LineClaims = new List<SupportClaimReportLineClaimEntity>();
        }

        public int Id { get; set; }

        public int InvoiceReportId { get; set; }

        public virtual InvoiceReportEntity InvoiceReport { get; set; }

        public int ClientId { get; set; }

        public string FullName { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public string FundingPurpose { get; set; }

        public double Amount { get; set; }

        public double SleepoverHours { get; set; }

        public double SleepoverCost { get; set; }

        public double DirectSupportHours { get; set; }

        public double DirectSupportCost { get; set; }

        public double Mileage { get; set; }

        public double MileageCost { get; set; }

        public double ConsumablesCost { get; set; }

        public double CoordinationHours { get; set; }

        public double CoordinationCost { get; set; }

        public double PublicHolidayHours { get; set; }

        public double PublicHolidayCost { get; set; }

        public double SetupFee { get; set; }

        public double Weeks { get; set; }

        public virtual ICollection<SupportClaimReportLineClaimEntity> LineClaims { get; set; }
    }
}
