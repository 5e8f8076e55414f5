using System;
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One admin fee line of an invoice report.
    /// </summary>
    public class AdminClaimReportLineEntity
    {
        public AdminClaimReportLineEntity()
        {
            LineClaims = new List<AdminClaimReportLineClaimEntity>();
        }

        public int Id { get; set; }

        public int InvoiceReportId { get; set; }

        public virtual InvoiceReportEntity InvoiceReport { get; set; }

        public int ClientId { get; set; }

        public string FullName { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public double Amount { get; set; }

        public double AdminPercentage { get; set; }

        public double WeeklyAmount { get; set; }

        public double Weeks { get; set; }

        public virtual ICollection<AdminClaimReportLineClaimEntity> LineClaims { get; set; }
    }
}
