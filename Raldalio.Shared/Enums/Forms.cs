namespace Raldalio.Shared.Enums.Forms
{
    public enum CancelFormState
    {
        None = 0
    }

    public enum CauseOfAccident
    {
        None = 0
    }

    public enum ExpenseCategory
    {
        None = 0
    }

    public enum ExpenseStatus
    {
        Approved = 0,
        Paid = 1,
        Pending = 2
    }

    public enum FollowingActionTaken
    {
        None = 0
    }

    public enum FormState
    {
        Pending = 0,
        Approved = 1,
        Draft = 2
    }

    public enum FormType
    {
        Cancel = 0,
        Incident = 1,
        Leave = 2,
        HazardReport = 3,
        EmployeeAccident = 4,
        ClientReview = 5
    }

    public enum HazardType
    {
        None = 0
    }

    public enum IncidentFormState
    {
        None = 0
    }

    public enum InjuryLocation
    {
        None = 0
    }

    public enum LeaveFormState
    {
        None = 0
    }

    public enum NatureOfIncident
    {
        None = 0
    }

    public enum NatureofInjury
    {
        None = 0
    }

    // Review types follow each other in this order: the next review is the last one + 1.
    public enum StaffReviewType
    {
        Probation30 = 0,
        ThirtyDayProbationPeriod = Probation30,
        StaffReviewType30 = Probation30,
        Q1 = Probation30,
        Sixty = 1,
        SixtyDayProbationPeriod = Sixty,
        StaffReviewType59 = Sixty,
        Q2 = Sixty,
        NinetyDayProbationPeriod = 2,
        StaffReviewType89 = NinetyDayProbationPeriod,
        Six_Months = NinetyDayProbationPeriod,
        Q3 = NinetyDayProbationPeriod,
        Annual = 3,
        Yearly = Annual,
        StaffReviewTypeAnnual = Annual,
        Eighteen_Months = Annual
    }

    public enum TypeOfIncident
    {
        None = 0
    }
}
