/*
 * Maps alert entities to the lowercase alert table with an integer Id key.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Items;

namespace Raldalio.Data.Maps
{
    internal class AlertMap : EntityTypeConfiguration<AlertEntity>
    {
        public AlertMap()
        {
            this.ToTable("alert");

            this.HasKey<int>(p => p.Id);
        }
    }
}
