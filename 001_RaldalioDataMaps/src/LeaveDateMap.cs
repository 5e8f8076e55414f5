/*
 * Maps leave date entities to the lowercase leavedate table keyed by Id.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Items;

namespace Raldalio.Data.Maps
{
    internal class LeaveDateMap : EntityTypeConfiguration<LeaveDateEntity>
    {
        public LeaveDateMap()
        {
            this.ToTable("leavedate");

            this.HasKey(p => p.Id);
        }
    }
}
