/*
 * Maps exit entities to the Exits table, relying on conventions for the rest.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class ExitsMap : EntityTypeConfiguration<ExitEntity>
    {
        public ExitsMap()
        {
            ToTable("Exits");
        }
    }
}
