/*
 * Maps goals to the Goals table keyed by Id, with each goal owning many steps.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class GoalMap : EntityTypeConfiguration<GoalEntity>
    {
        public GoalMap()
        {
            ToTable("Goals");
            HasKey(p => p.Id);
            // Each step requires a goal through GoalId.
            HasMany(p => p.Steps).WithRequired(p => p.Goal).HasForeignKey(p => p.GoalId);
        }
    }
}
