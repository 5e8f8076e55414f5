/*
 * Maps version changes to the VersionChanges table keyed on Id; VersionMap sets their Version
 * link.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class VersionChangeMap : EntityTypeConfiguration<VersionChangeEntity>
    {
        public VersionChangeMap()
        {
            HasKey(p => p.Id);
            ToTable("VersionChanges");
        }
    }
}
