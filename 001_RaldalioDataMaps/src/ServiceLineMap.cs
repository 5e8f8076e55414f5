/*
 * Maps service lines to ServiceLines by Id. Each line requires a service type and a NASC, owns a
 * one-to-one funding record, and parents many service documents through ServiceLineId.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class ServiceLineMap : EntityTypeConfiguration<ServiceLineEntity>
    {
        public ServiceLineMap()
        {
            ToTable("ServiceLines");
            HasKey(p => p.Id);

            HasRequired(p => p.ServiceType)
                .WithMany()
                .HasForeignKey(p => p.ServiceTypeId);

            // The line is the principal, so funding takes the line's Id as its own ServiceLineId
            // key, and deleting a line deletes its funding.
            HasRequired(p => p.Funding)
                .WithRequiredPrincipal(p => p.ServiceLine)
                .WillCascadeOnDelete();

            HasRequired(p => p.NASC)
                .WithMany()
                .HasForeignKey(p => p.NASCId);

            HasMany(p => p.ServiceDocuments)
                .WithRequired(p => p.ServiceLine)
                .HasForeignKey(p => p.ServiceLineId);
        }
    }
}
