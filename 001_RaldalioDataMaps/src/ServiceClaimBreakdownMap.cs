/*
 * Entity Framework mapping that stores ServiceClaimBreakdownEntity in table
 * ServiceClaimBreakdowns.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class ServiceClaimBreakdownMap : EntityTypeConfiguration<ServiceClaimBreakdownEntity>
    {
        public ServiceClaimBreakdownMap()
        {
            ToTable("ServiceClaimBreakdowns");

            // ServiceClaimId is the primary key, so each claim id can have at most one breakdown
            // row.
            HasKey(p => p.ServiceClaimId);
        }
    }
}
