/*
 * Plain data-contract classes for the rows of several invoice-related reports, plus the join rows
 * that attach service claims to each report row. Each report line carries an Id, the
 * InvoiceReportId of its report, a ClientId and figures stored as doubles. Each line holds a
 * LineClaims list of join rows, and each join row stores both the ClaimId and the loaded
 * ServiceClaim. No member computes or checks anything, so totals, Ids and loaded objects stay
 * consistent only if the code filling them keeps them so. All members are marked DataMember, so
 * all of them travel through DataContractSerializer.
 */
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
using Raldalio.Utilities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Join row from a line to a claim. LineId and ClaimId are plain ints beside the Claim object,
    /// so setting Claim never updates ClaimId or the reverse, and the caller must keep them
    /// matching.
    /// </summary>
    [DataContract]
    public class EGLInvoiceReportLineClaim
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int LineId { get; set; }
        [DataMember]
        public int ClaimId { get; set; }
        [DataMember]
        public ServiceClaim Claim { get; set; }
    }

    /// <summary>
    /// One row of an admin claim report, tied to its report by InvoiceReportId and to the claims it
    /// lists through LineClaims.
    /// </summary>
    [DataContract]
    public class AdminClaimReportLine
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int InvoiceReportId { get; set; }
        [DataMember]
        public int ClientId { get; set; }
        [DataMember]
        public string ServiceType { get; set; }
        [DataMember]
        public string FullName { get; set; }
        /// <summary>
        /// Start and End are non-nullable, so a line built without them holds DateTime.MinValue
        /// rather than null.
        /// </summary>
        [DataMember]
        public DateTime Start { get; set; }
        [DataMember]
        public DateTime End { get; set; }
        [DataMember]
        public double Amount { get; set; }
        /// <summary>
        /// AdminPercentage, WeeklyAmount, Weeks and Amount are stored independently. Nothing here
        /// derives one from the others, so whoever fills the row keeps them consistent.
        /// </summary>
        [DataMember]
        public double AdminPercentage { get; set; }
        [DataMember]
        public double WeeklyAmount { get; set; }
        [DataMember]
        public double Weeks { get; set; }
        /// <summary>
        /// The initializer runs only when the object is constructed in code. DataContractSerializer
        /// does not run constructors or initializers, so a deserialized line whose data lacks this
        /// member has null LineClaims.
        /// </summary>
        [DataMember]
        public List<AdminClaimReportLineClaim> LineClaims { get; set; } = new List<AdminClaimReportLineClaim>();
    }

    [DataContract]
    public class AdminClaimReportLineClaim
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int LineId { get; set; }
        [DataMember]
        public int ClaimId { get; set; }
        [DataMember]
        public ServiceClaim Claim { get; set; }
    }

    /// <summary>
    /// One row of a support claim report. Each service is kept as an hours or quantity figure
    /// beside its cost, and no rate is stored, so the cost is not recomputed from the hours
    /// anywhere here.
    /// </summary>
    [DataContract]
    public class SupportClaimReportLine
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int InvoiceReportId { get; set; }
        [DataMember]
        public int ClientId { get; set; }
        [DataMember]
        public string FullName { get; set; }
        [DataMember]
        public DateTime Start { get; set; }
        [DataMember]
        public DateTime End { get; set; }
        [DataMember]
        public string FundingPurpose { get; set; }
        [DataMember]
        public double Amount { get; set; }
        [DataMember]
        public double SleepoverHours { get; set; }
        [DataMember]
        public double SleepoverCost { get; set; }
        [DataMember]
        public double DirectSupportHours { get; set; }
        [DataMember]
        public double DirectSupportCost { get; set; }
        [DataMember]
        public double Mileage { get; set; }
        [DataMember]
        public double MileageCost { get; set; }
        [DataMember]
        public double ConsumablesCost { get; set; }
        [DataMember]
        public double CoordinationHours { get; set; }
        [DataMember]
        public double CoordinationCost { get; set; }
        [DataMember]
        public double PublicHolidayHours { get; set; }
        [DataMember]
        public double PublicHolidayCost { get; set; }
        [DataMember]
        public double SetupFee { get; set; }
        [DataMember]
        public double Weeks { get; set; }
        [DataMember]
        public List<SupportClaimReportLineClaim> LineClaims { get; set; } = new List<SupportClaimReportLineClaim>();
    }

    /// <summary>
    /// Like the other join rows, but it also carries the Appointment objects behind the claim
    /// directly in a list.
    /// </summary>
    [DataContract]
    public class SupportClaimReportLineClaim
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int LineId { get; set; }
        [DataMember]
        public int ClaimId { get; set; }
        [DataMember]
        public ServiceClaim Claim { get; set; }
        [DataMember]
        public List<Appointment> Appointments { get; set; } = new List<Appointment>();
    }

    /// <summary>
    /// Id-based link between a support line claim (LineClaimId) and an appointment (AppointmentId),
    /// with the loaded Appointment alongside it. Nothing here keeps the Id and the object in step.
    /// </summary>
    [DataContract]
    public class SupportClaimReportLineClaimAppointment
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int LineClaimId { get; set; }
        [DataMember]
        public int AppointmentId { get; set; }
        [DataMember]
        public Appointment Appointment { get; set; }
    }

    /// <summary>
    /// One row of a direct credit schedule. Apart from Id, ClientId, ProcessingDate and Amount,
    /// every field is a string, so account numbers keep leading zeros and separators exactly as
    /// entered.
    /// </summary>
    [DataContract]
    public class DirectCreditScheduleReportLine
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int InvoiceReportId { get; set; }
        [DataMember]
        public int ClientId { get; set; }
        [DataMember]
        public string ClientName { get; set; }
        [DataMember]
        public string ContractorName { get; set; }
        [DataMember]
        public string DirectCredit { get; set; }
        [DataMember]
        public DateTime ProcessingDate { get; set; }
        [DataMember]
        public string RenaissanceBankAccountNumber { get; set; }
        [DataMember]
        public double Amount { get; set; }
        [DataMember]
        public string Particular { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public string Reference { get; set; }
        [DataMember]
        public string ContractorBankAccountNumber { get; set; }
        [DataMember]
        public string CICLCR { get; set; }
        /// <summary>
        /// BlankColumn and BlankColumn2 are ordinary string members with no logic attached. They
        /// are serialized like every other field.
        /// </summary>
        [DataMember]
        public string BlankColumn { get; set; }
        [DataMember]
        public string BlankColumn2 { get; set; }
        [DataMember]
        public string BankAccountName { get; set; }
        [DataMember]
        public List<DirectCreditScheduleReportLineClaim> LineClaims { get; set; } = new List<DirectCreditScheduleReportLineClaim>();
    }

    [DataContract]
    public class DirectCreditScheduleReportLineClaim
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int LineId { get; set; }
        [DataMember]
        public int ClaimId { get; set; }
        [DataMember]
        public ServiceClaim Claim { get; set; }
    }

    /// <summary>
    /// One setup-fee report row, linked to its claims through LineClaims in the same way as the
    /// other report lines.
    /// </summary>
    [DataContract]
    public class SetupFeeReportLine
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int InvoiceReportId { get; set; }
        [DataMember]
        public int ClientId { get; set; }
        [DataMember]
        public string FullName { get; set; }
        [DataMember]
        public string ServiceType { get; set; }
        [DataMember]
        public DateTime Start { get; set; }
        [DataMember]
        public DateTime End { get; set; }
        [DataMember]
        public double Amount { get; set; }
        [DataMember]
        public List<SetupFeeReportLineClaim> LineClaims { get; set; } = new List<SetupFeeReportLineClaim>();
    }

    [DataContract]
    public class SetupFeeReportLineClaim
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int LineId { get; set; }
        [DataMember]
        public int ClaimId { get; set; }
        [DataMember]
        public ServiceClaim Claim { get; set; }
    }
}
