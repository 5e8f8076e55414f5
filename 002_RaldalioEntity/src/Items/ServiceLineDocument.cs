namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Base of the documents kept on a service line (ExitDocument, OnHoldDocument).
    /// </summary>
    public class ServiceLineDocument
    {
    }
}
