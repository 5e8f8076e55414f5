using System;

namespace Raldalio.Shared.Enums.Appointments
{
    public enum AppointmentConflictType
    {
        None = 0
    }

    public enum AppointmentEditType
    {
        None = 0
    }

    [Flags]
    public enum AppointmentExtras
    {
        BillingMatched = 1,
        MileageOnly = 2,
        ServiceFee = 4
    }

    public enum AppointmentProcessingStatus
    {
        Unprocessed = 0,
        NotProcessed = Unprocessed,
        Pending = 1,
        // value 2 marks an appointment already processed (claimed/invoiced)
        Completed = 2,
        Complete = Completed,
        Processed = Completed,
        Active = 3,
        Lodged = 4,
        Processing = 5,
        ReadyToInvoice = 6,
        Success = 7
    }

    public enum AppointmentStatus
    {
        None = 0,
        New = 1,
        Completed = 2,
        Complete = Completed,
        // value 3 is the cancelled status
        Cancelled = 3,
        Canceled = Cancelled,
        Accepted = 4,
        Approved = 5,
        Attended = 6,
        Claimed = 7,
        Closed = 8,
        Confirmed = 9,
        Deleted = 10,
        Disabled = 11,
        FailedToBook = 12,
        Happened = 13,
        Locked = 14,
        NoShow = 15,
        Open = 16,
        Paid = 17,
        Pending = 18,
        Rescheduled = 19,
        Scheduled = 20,
        Unknown = 21
    }

    public enum RecurrenceType
    {
        // 0 is a one-off appointment
        None = 0,
        Never = None,
        Once = None,
        Normal = None,
        // 1 is the recurring pattern (master of a series)
        Pattern = 1,
        Recurrence = Pattern,
        Recurring = Pattern,
        Recuring = Pattern,
        Recurrent = Pattern,
        Series = Pattern,
        Master = Pattern,
        Occurance = 2,
        Instance = Occurance,
        ChildRecurrence = Occurance,
        Exception = 3,
        IsException = Exception,
        ChangedOccurrence = Exception,
        Excluded = 4,
        Cancelled = Excluded,
        Periodicity = 5,
        PeriodicChange = Periodicity,
        PartOfPeriodicChangeButIsDeleted = 6,
        PartOfPeriodicChangeButIsModified = 7,
        Roster = 8,
        Weekly = 9,
        Daily = 10,
        Fortnightly = 11
    }

    public enum RosterInformationType
    {
        None = 0
    }

    [Flags]
    public enum SubAppointmentType : long
    {
        None = 0,
        Appointment = 1L << 0,
        Client = 1L << 1,
        NonClient = 1L << 2,
        Coordination = 1L << 3,
        CoordinationClient = Coordination,
        Office = 1L << 4,
        OfficeMeeting = Office,
        CoordinationOffice = Coordination | Office,
        Visit = 1L << 5,
        SiteVisit = Visit,
        CoordinationVisit = Coordination | Visit,
        // 64 is the claimable bit (AsyncReportingService claimableMask)
        BillableTime = 1L << 6,
        Review = 1L << 7,
        CoordinationClientReport = Coordination | Review,
        SLF = 1L << 8,
        SLFReview = SLF | Review,
        Support = 1L << 9,
        AwakeShift = 1L << 10,
        SleepOver = 1L << 11,
        Sleepover = SleepOver,
        Cancelled = 1L << 12,
        Cancellation = Cancelled,
        StaffDidNotAttend = 1L << 13,
        ClientAccepted = 1L << 14,
        ClientProposed = 1L << 15,
        NonClientLeave = 1L << 16,
        Leave = 1L << 17,
        Sick = 1L << 18,
        SickLeave = Sick,
        AnnualLeave = 1L << 19,
        AlternateLeave = 1L << 20,
        DomesticLeave = 1L << 21,
        LeaveWithoutPay = 1L << 22,
        Leaveinlieu = 1L << 23,
        Leaveinlieufromleave = 1L << 24,
        Work = 1L << 25,
        Worked = Work,
        PublicHoliday = 1L << 26,
        WorkedPublicHoliday = Work | PublicHoliday,
        PublicHoliday2 = 1L << 27,
        IsWork = 1L << 28,
        WorkingHours = 1L << 29,
        RosteredWork = 1L << 30,
        Travel = 1L << 31,
        Mileage = 1L << 32,
        TimeWithMileage = BillableTime | Mileage,
        TimeSheet = 1L << 33,
        Payroll = 1L << 34,
        SalaryMovement = 1L << 35,
        ApplyToEeoReports = 1L << 36,
        NotAvailable = 1L << 37,
        HolidayBreak = 1L << 38,
        ServiceLine = 1L << 39,
        ServiceRoster = 1L << 40,
        VacancyRoster = 1L << 41,
        NonClaimableRoster = 1L << 42,
        ActualAppointment = 1L << 43,
        StaffContract = 1L << 44,
        Scheduled = 1L << 45,
        StaffScheduledEvent = 1L << 46,
        AllowAppointmentGeneration = 1L << 47,
        AllowPastAppointmentGeneration = 1L << 48,
        GenerateValidateClaim = 1L << 49,
        AppointmentEvent = 1L << 50,
        IsShift = 1L << 51,
        IsConsiderForReports = 1L << 52,
        Unaccomplished = 1L << 53,
        Careable = 1L << 54,
        Other = 1L << 55,
        Note = 1L << 56,
        DirectService = 1L << 57,
        TransportationAssedAdditionalServices = 1L << 58,
        TransportationAssedTiming = 1L << 59,
        TransportationAssedTimingTransportOnly = 1L << 60,
        NoClientAppointments = 1L << 61,
        NoStaffAppointments = 1L << 62,
        ClientNotPresent = 1L << 63
    }

    public enum UnClaimedStatus
    {
        Unclaimed = 0
    }

    public enum UnclaimedType
    {
        Billing = 0,
        NoBilling = 1,
        Shift = 2,
        Series = 3,
        MileageOnly = 4,
        Transportation = 5,
        TimeWithMileage = 6,
        Time = 7
    }

    public enum ClientAvailability
    {
        BothAttended = 0,
        ClientNotHome = 1,
        ClientRefusedSupport = 2,
        CancelledWithoutNotice = 3,
        StaffDidNotAttend = 4
    }
}
