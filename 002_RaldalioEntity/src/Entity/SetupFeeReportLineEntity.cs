using System;
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One setup fee line of an invoice report.
    /// </summary>
    public class SetupFeeReportLineEntity
    {
        public SetupFeeReportLineEntity()
        {
            LineClaims = new List<SetupFeeReportLineClaimEntity>();
        }

        public int Id { get; set; }

        public int InvoiceReportId { get; set; }

        public virtual InvoiceReportEntity InvoiceReport { get; set; }

        public int ClientId { get; set; }

        public string FullName { get; set; }

        public string ServiceType { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public double Amount { get; set; }

        public virtual ICollection<SetupFeeReportLineClaimEntity> LineClaims { get; set; }
    }
}
