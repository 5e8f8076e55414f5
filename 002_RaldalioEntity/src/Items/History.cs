/*
 * Defines three record types that each belong to a ProcessedClaimsHistory through a HistoryId key
 * and a History reference: admin claim rows, direct credit payment rows, and itemised direct
 * support claim rows. None of them computes anything, so every total holds whatever the caller
 * wrote, and no code here checks one total against another.
 */
using Raldalio.Shared.Enums.Service;
using System;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// One admin claim row per person; WeeklyAmount, Weeks and AdminPercentage are stored beside
    /// Amount rather than derived from it, so changing one does not update the others.
    /// </summary>
    public class AdminClaimHistory
    {
        public int Id { get; set; }
        public int HistoryId { get; set; }
        public ProcessedClaimsHistory History { get; set; }
        public String FullName { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        public double Amount { get; set; }
        public double AdminPercentage { get; set; }
        public double WeeklyAmount { get; set; }
        public double Weeks { get; set; }
    }

    /// <summary>
    /// One direct credit payment row; the bank-facing fields are plain strings, so account numbers,
    /// codes and references keep whatever formatting the caller supplied.
    /// </summary>
    public class DirectCreditHistory
    {
        public int Id { get; set; }
        public int HistoryId { get; set; }
        public ProcessedClaimsHistory History { get; set; }

        public string ClientName { get; set; }
        public string ContractorName { get; set; }
        public string DirectCredit { get; set; }
    
        public DateTime ProcessingDate { get; set; }
        public string RenaissanceBankAccountNumber { get; set; }

        /// <summary>
        /// Amount is the only numeric field in this row; the other columns are text, apart from
        /// ProcessingDate.
        /// </summary>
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

    /// <summary>
    /// Only class in this file marked DataContract, so DataContractSerializer writes just its
    /// DataMember properties; a property added without DataMember is left out of serialized copies.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class DirectSupportClaimHistory
    {
        [System.Runtime.Serialization.DataMember]
        public int Id { get; set; }
        [System.Runtime.Serialization.DataMember]
        public int HistoryId { get; set; }
        [System.Runtime.Serialization.DataMember]
        public ProcessedClaimsHistory History { get; set; }
        [System.Runtime.Serialization.DataMember]
        public String FullName { get; set; }
        [System.Runtime.Serialization.DataMember]
        public DateTime Start { get; set; }
        [System.Runtime.Serialization.DataMember]
        public DateTime End { get; set; }

        /// <summary>
        /// Amount sits beside separate hour and cost pairs for sleepover, direct support,
        /// coordination and public holidays, plus mileage, consumables and setup fee, mirroring
        /// ServiceClaimBreakdown; nothing here ties Amount to their sum.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double Amount { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double SleepoverHours { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double SleepoverCost { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double DirectSupportHours { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double DirectSupportCost { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double Mileage { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double MileageCost { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double ConsumablesCost { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double CoordinationHours { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double CoordinationCost { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double PublicHolidayHours { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double PublicHolidayCost { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double SetupFee { get; set; }
        [System.Runtime.Serialization.DataMember]
        public double Weeks { get; set; }

        /// <summary>
        /// FundingPurpose is a string here, while PaymentInformation types it with FundingPurpose
        /// from the shared Enums.Service namespace, so values moved between them need converting.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string FundingPurpose { get; set; }
    }
}
