/*
 * Maps limit entities to the Limits table keyed by Id, with no relationships configured.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class LimitMap : EntityTypeConfiguration<LimitEntity>
    {
        public LimitMap()
        {
            this.ToTable("Limits");

            this.HasKey(p => p.Id);
        }
    }
}
