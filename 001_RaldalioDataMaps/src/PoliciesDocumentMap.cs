using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Items;

namespace Raldalio.Data.Maps
{
    /// <summary>
    /// A document subtype: its own columns go to "documentspolicies", the shared ones to
    /// Documents.
    /// </summary>
    public class PoliciesDocumentMap : EntityTypeConfiguration<PoliciesDocumentEntity>
    {
        public PoliciesDocumentMap()
        {
            ToTable("documentspolicies");
        }
    }
}
