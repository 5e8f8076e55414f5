/*
 * Maps funder entities onto the Funders table, with Id as the primary key.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class FunderMap : EntityTypeConfiguration<FunderEntity>
    {
        public FunderMap()
        {
            ToTable("Funders");
            HasKey(p => p.Id);
        }
    }
}
