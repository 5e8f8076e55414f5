namespace Raldalio.Shared.Enums.ProgressNotes
{
    public enum Category
    {
        None = 0
    }

    public enum CategoryStaff
    {
        None = 0
    }

    public enum ProgressNotesViewStatus
    {
        FollowUpRequired = 0,
        FollowedUp = 1,
        Neither = 2,
        ReadOnly = 3,
        Approved = 4,
        Forwarded = 5,
        Viewed = 6
    }
}
