namespace Raldalio.Shared.Enums.Property
{
    public enum PropertyHistoryStatus
    {
        None = 0
    }

    public enum PropertyItemStatus
    {
        None = 0
    }
}
