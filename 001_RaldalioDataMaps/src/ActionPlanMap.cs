/*
 * Maps action plans to the ActionPlans table for Entity Framework.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class ActionPlanMap : EntityTypeConfiguration<ActionPlanEntity>
    {
        public ActionPlanMap()
        {
            ToTable("ActionPlans");
            // This is a required one-to-one link in which the safety plan is the dependent and
            // shares the action plan's key.
            HasRequired(p => p.SafetyPlan).WithRequiredPrincipal(s => s.ActionPlan);
        }
    }
}
