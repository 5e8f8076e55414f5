namespace Raldalio.Shared.Enums.Training
{
    public enum TrainingLevel
    {
        None = 0
    }

    public enum TrainingType
    {
        None = 0
    }
}
