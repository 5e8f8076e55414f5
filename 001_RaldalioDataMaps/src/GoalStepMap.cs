/*
 * Maps goal step entities to the GoalSteps table, relying on conventions for the rest.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class GoalStepMap : EntityTypeConfiguration<GoalStepEntity>
    {
        public GoalStepMap()
        {
            ToTable("GoalSteps");
        }
    }
}
