/*
 * Maps service documents to ServiceDocuments by Id. Each document is the required parent of two
 * child collections, Claims and Documents, and the rows in both link back through
 * ServiceDocumentId.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class ServiceDocumentMap : EntityTypeConfiguration<ServiceDocumentEntity>
    {
        public ServiceDocumentMap()
        {
            ToTable("ServiceDocuments");
            HasKey(p => p.Id);

            // Required, so a claim row cannot be saved without a ServiceDocumentId that points to
            // an existing document.
            HasMany(p => p.Claims)
                .WithRequired(p => p.ServiceDocument)
                .HasForeignKey(p => p.ServiceDocumentId);

            HasMany(p => p.Documents)
                .WithRequired(p => p.ServiceDocument)
                .HasForeignKey(p => p.ServiceDocumentId);
        }
    }
}
