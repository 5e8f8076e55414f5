/*
 * Maps document entities to the Documents table, relying on conventions for the rest.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class DocumentMap :EntityTypeConfiguration<DocumentEntity>
    {
        public DocumentMap()
        {
            ToTable("Documents");
        }
    }
}
