/*
 * Holds one direct-credit row written for a processed claims run. It carries the client and
 * contractor names, the processing date, the amount, both bank account numbers, the account name,
 * and the particular, code and reference strings.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class DirectCreditHistoryEntity
    {
        public int Id { get; set; }

        /// <summary>
        /// Links the row to the run that lists it in DirectCreditHistory.
        /// </summary>
        public int HistoryId { get; set; }

        public ProcessedClaimsHistoryEntity History { get; set; }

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

        public string BlankColumn { get; set; }

        public string BlankColumn2 { get; set; }

        public string BankAccountName { get; set; }
    }
}
