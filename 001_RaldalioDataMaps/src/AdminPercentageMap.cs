/*
 * Maps admin percentage entities to the servicelinefundingadminpercentage table, with Id as the
 * primary key.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class AdminPercentageMap : EntityTypeConfiguration<AdminPercentageEntity>
    {
        public AdminPercentageMap()
        {
            ToTable("servicelinefundingadminpercentage");
            HasKey(p => p.Id);
        }
    }
}
