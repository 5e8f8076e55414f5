/*
 * Entity Framework mapping that stores DomainRiskEntity in table DomainRisk; the key and columns
 * follow EF conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class DomainRiskMap : EntityTypeConfiguration<DomainRiskEntity>
    {
        public DomainRiskMap()
        {
            ToTable("DomainRisk");
        }
    }
}
