namespace Raldalio.Shared.Enums.MyPlan
{
    public enum ByWhen
    {
        None = 0
    }

    public enum GoalDraftStatus
    {
        None = 0
    }

    public enum GoalStatus
    {
        NotStarted = 0,
        Completed = 1,
        Closed = 2,
        Deleted = 3
    }

    public enum GoalStepStatus
    {
        NotStarted = 0,
        Completed = 1
    }

    public enum LevelOfRisk
    {
        None = 0
    }
}
