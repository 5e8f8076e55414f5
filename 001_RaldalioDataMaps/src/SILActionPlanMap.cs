using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    /// <summary>
    /// An action plan subtype: its own columns go to "ActionPlansSIL", the shared ones to
    /// ActionPlans.
    /// </summary>
    public class SILActionPlanMap : EntityTypeConfiguration<SILActionPlanEntity>
    {
        public SILActionPlanMap()
        {
            ToTable("ActionPlansSIL");
        }
    }
}
