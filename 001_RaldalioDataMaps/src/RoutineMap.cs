/*
 * Maps routines onto the Routines table, keyed by Id, with no relationships configured.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    class RoutineMap : EntityTypeConfiguration<RoutineEntity>
    {
        public RoutineMap()
        {
            HasKey(p => p.Id);
            ToTable("Routines");
        }
    }
}
