using Raldalio.Entity.Entity;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Entity class for PoliciesDocumentEntity
    /// </summary>
    public class PoliciesDocumentEntity : DocumentEntity
    {
        /// <summary>
        /// Clone method
        /// </summary>
        /// <returns></returns>
        public PoliciesDocumentEntity Clone()
        {
            // This is a shallow copy, so reference members inherited from DocumentEntity are
            // shared with the original and not duplicated.
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// Visible to client
        /// </summary>
        public bool VisibleToClient { get; set; }
    }
}
