using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class SafetyPlanMap : EntityTypeConfiguration<SafetyPlanEntity>
    {
        public SafetyPlanMap()
        {
            ToTable("SafetyPlans");
            // Shares the action plan's key: ActionPlanMap makes it the dependent of a required
            // one-to-one with the plan.
            HasKey(p => p.ActionPlanId);
        }
    }
}
