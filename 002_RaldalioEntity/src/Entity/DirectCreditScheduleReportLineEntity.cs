using System;
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One row of the direct credit payment schedule of an invoice report.
    /// </summary>
    public class DirectCreditScheduleReportLineEntity
    {
        public DirectCreditScheduleReportLineEntity()
        {
            LineClaims = new List<DirectCreditScheduleReportLineClaimEntity>();
        }

        public int Id { get; set; }

        public int InvoiceReportId { get; set; }

        public virtual InvoiceReportEntity InvoiceReport { get; set; }

        public int ClientId { get; set; }

        public string ClientName { get; set; }

        public string ContractorName { get; set; }

        public string DirectCredit { get; set; }

        public DateTime ProcessingDate { get; set; }

        public string RenaissanceBankAccountNumber { get; set; }

        public double Amount { get; set; }

        public string Particular { get; set; }

        public string Code { get; set; }

        public string Reference { get; set; }

        public string ContractorBankAccountNumber { get; set; }

        public string CICLCR { get; set; }

        /// <summary>
        /// Placeholder columns kept so each row keeps a fixed column count.
        /// </summary>
        public string BlankColumn { get; set; }

        public string BlankColumn2 { get; set; }

        public string BankAccountName { get; set; }

        public virtual ICollection<DirectCreditScheduleReportLineClaimEntity> LineClaims { get; set; }
    }
}
