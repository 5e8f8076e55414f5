namespace Raldalio.Shared.Enums.Leave
{
    // Values are the ids of the leave entitlements (LeaveBalance.EntitlementId).
    public enum LeaveBalanceType
    {
        Sick = 1,
        SickLeave = Sick,
        FourWeek = 2,
        Sleepover = 3,
        Annual = 4,
        AnnualLeave = Annual,
        Domestic = 5,
        Alternate = 6,
        BereavementLeave = 7,
        LongService = 8,
        Compensation = 9
    }

    public enum SetLeaveTypes
    {
        AnnualLeave = 0,
        SickLeave = 1,
        BereavementLeave = 2,
        AlternativeLeave = 3,
        PublicHoliday = 4,
        UnpaidLeave = 5,
        ParentalLeave = 6,
        BirthdayLeave = 7,
        CancelledWithNotice = 8
    }
}
