namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// A hop card request form. It stores only the common form fields of FormsEntity, in its own
    /// table.
    /// </summary>
    public class HopCardRequestFormEntity : FormsEntity
    {
    }
}
