namespace Raldalio.Shared.Enums.Settings
{
    public enum MaintenanceMode
    {
        // left unset when no maintenance is active or scheduled
        None = 0,
        Active = 1,
        Scheduled = 2
    }
}
