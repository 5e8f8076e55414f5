/*
 * Maps disabilities to the Disabilities table and ties each to a required disability type.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class DisabilityMap : EntityTypeConfiguration<DisabilityEntity>
    {
        public DisabilityMap()
        {
            ToTable("Disabilities");
            HasKey(p => p.Id);
            // Stored as a non-Unicode column of at most 50 characters.
            Property(p => p.Name).HasMaxLength(50).IsUnicode(false);
            Property(p => p.Resource).IsUnicode(false);

            // TypeId must always be set, and types keep no collection of disabilities.
            HasRequired(p => p.Type).WithMany().HasForeignKey(p => p.TypeId);
        }
    }
}
