/*
 * Maps disability types to the DisabilityTypes table keyed by Id; DisabilityMap refers to them
 * through TypeId.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class DisabilityTypeMap : EntityTypeConfiguration<DisabilityTypeEntity>
    {
        public DisabilityTypeMap()
        {
            HasKey(p=>p.Id);
            ToTable("DisabilityTypes");
        }
    }
}
