using System;

namespace Raldalio.Shared.Enums.Service
{
    public enum AdminFrequency
    {
        Yearly = 0,
        Weekly = 1
    }

    [Flags]
    public enum BulkFundingType
    {
        None = 0,
        DirectFundIndividual = 1,
        DirectFundFlexibleFund = 2,
        DirectFundFacilitatedBuying = 4
    }

    public enum ClaimInvoiceStatus
    {
        // not invoiced yet
        Pending = 0,
        Claimed = 1,
        Invoiced = 2,
        Processed = 3
    }

    // 4 and 6 are the statuses of claims that are paid by now.
    public enum ClaimStatus
    {
        Pending = 0,
        AwaitingFunding = 1,
        OnHold = 2,
        Processed = 4,
        AwaitingPay = 6
    }

    public enum DocumentType
    {
        Exit = 0,
        WeeklyTimesheet = 1,
        Termination = 2,
        Funding = 3,
        Service = 4,
        Plan = 5
    }

    public enum Frequency
    {
        None = 0
    }

    public enum FundingPurpose
    {
        RemainingFundingCredit = 0,
        ExternalFundingFile = 1,
        Administration = 2,
        Support = 3
    }

    public enum InvoicingType
    {
        ClockedIn = 0,
        Individual = 1,
        Entitlements = 2,
        EGL = 3,
        MonthlySIL = 4
    }

    public enum PaymentInformationStatus
    {
        None = 0
    }

    public enum PaymentInformationType
    {
        Default = 0,
        Additional = 1
    }

    public enum ProcessHistoryType
    {
        None = 0
    }

    public enum ReportSkipReason
    {
        NoWeeklyTimesheetDocumentFailure = 0,
        ExceptionLogged = 1,
        TimesheetValueBelowMinimum = 2
    }

    public enum ServiceLineStatus
    {
        Active = 0,
        // 1 is a service line that has ended (exited / terminated)
        Terminated = 1,
        Ended = Terminated,
        Exited = Terminated,
        Inactive = Terminated,
        New = 2,
        InService = 3
    }
}
