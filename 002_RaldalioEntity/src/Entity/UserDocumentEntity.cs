namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// A document filed against one user through UserId.
    /// </summary>
    public class UserDocumentEntity : DocumentEntity
    {
        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }
    }
}
