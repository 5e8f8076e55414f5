/*
 * Action plan variant that adds free-text SupportNeeded and SupportRoutines to ActionPlanEntity.
 */
namespace Raldalio.Entity.Entity
{
    public class QUAVAVANActionPlanEntity : ActionPlanEntity
    {
        public string SupportNeeded { get; set; }

        public string SupportRoutines { get; set; }
    }
}
