/*
 * Entity Framework mapping that stores PropertyHistoryEntity in table propertyhistory, with an
 * optional link to a service.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class PropertyHistoryMap : EntityTypeConfiguration<PropertyHistoryEntity>
    {
        public PropertyHistoryMap()
        {
            ToTable("propertyhistory");

            // ServiceId may be null, and the service keeps no collection of history rows.
            HasOptional(p => p.Service)
                .WithMany()
                .HasForeignKey(p => p.ServiceId);
        }
    }
}
