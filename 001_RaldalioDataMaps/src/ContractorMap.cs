/*
 * Maps contractors to the Contractors table, using UserId rather than a separate Id as the primary
 * key.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class ContractorMap : EntityTypeConfiguration<ContractorEntity>
    {
        public ContractorMap()
        {
            ToTable("Contractors");
            HasKey(p => p.UserId);
        }
    }
}
