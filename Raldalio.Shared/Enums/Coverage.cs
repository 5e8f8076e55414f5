namespace Raldalio.Shared.Enums.Coverage
{
    public enum CoverageInterestType
    {
        None = 0
    }

    public enum CoveragePriority
    {
        None = 0
    }

    public enum CoverageStatus
    {
        None = 0
    }

    public enum CoverageVisibility
    {
        None = 0
    }
}
