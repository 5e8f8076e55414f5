namespace Raldalio.Shared.Enums.Tutorial
{
    public enum TutorialPageId
    {
        None = 0
    }
}
