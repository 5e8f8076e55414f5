/*
 * Maps NASC entities to the NASCs table keyed by Id, each tied to exactly one funder.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class NASCMap : EntityTypeConfiguration<NASCEntity>
    {
        public NASCMap()
        {
            ToTable("NASCs");
            HasKey(p => p.Id);
            // Required, so every NASC row must carry a FunderId; WithMany() gives the funder no
            // collection of NASCs.
            HasRequired(p => p.Funder).WithMany().HasForeignKey(p => p.FunderId);
        }
    }
}
