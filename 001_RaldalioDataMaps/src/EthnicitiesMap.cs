/*
 * Maps ethnicity entities to the Ethnicities lookup table with an integer Id key.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class EthnicitiesMap : EntityTypeConfiguration<EthnicityEntity>
    {
        public EthnicitiesMap()
        {
            this.ToTable("Ethnicities");

            this.HasKey<int>(p => p.Id);
        }
    }
}
