/*
 * Maps versions to the Versions table keyed on Id. Each change belongs to one version through the
 * required foreign key VersionId.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class VersionMap : EntityTypeConfiguration<VersionEntity>
    {
        public VersionMap()
        {
            HasKey(p => p.Id);
            ToTable("Versions");
            HasMany(p => p.Changes).WithRequired(p => p.Version).HasForeignKey(p=>p.VersionId);
        }
    }
}
