/*
 * One step of a goal, with its position in StepOrder, its text and its status, linked to the goal
 * through GoalId.
 */
using Raldalio.Shared.Enums.MyPlan;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class GoalStepEntity
    {
        public GoalStepEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        [Key]
        public int Id { get; set; }

        /// <summary>
        /// Nothing here keeps StepOrder unique or gap-free within a goal.
        /// </summary>
        public int StepOrder { get; set; }


        public int GoalId { get; set; }

        [ForeignKey("GoalId")]
        public GoalEntity Goal { get; set; }

        public string Step { get; set; }

        public GoalStepStatus Status { get; set; }
    }
}
