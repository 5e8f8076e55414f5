using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    /// <summary>
    /// An action plan subtype: its own columns go to "ActionPlansQUAVAVAN", the shared ones to
    /// ActionPlans.
    /// </summary>
    public class QUAVAVANActionPlanMap : EntityTypeConfiguration<QUAVAVANActionPlanEntity>
    {
        public QUAVAVANActionPlanMap()
        {
            ToTable("ActionPlansQUAVAVAN");
        }
    }
}
