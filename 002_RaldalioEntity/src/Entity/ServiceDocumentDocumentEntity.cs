namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// A document filed against one service document through ServiceDocumentId.
    /// </summary>
    public class ServiceDocumentDocumentEntity : DocumentEntity
    {
        public int ServiceDocumentId { get; set; }

        public virtual ServiceDocumentEntity ServiceDocument { get; set; }
    }
}
