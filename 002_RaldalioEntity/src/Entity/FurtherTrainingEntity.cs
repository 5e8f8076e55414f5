/*
 * Records one completed further-training item for a staff member, with its details and completion
 * date.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class FurtherTrainingEntity
    {
        public FurtherTrainingEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int UserId { get; set; }

        /// <summary>
        /// Points back to the owning record, whose FurtherTraining list holds this item.
        /// </summary>
        public StaffTrainingEntity Training { get; set; }

        public string Details { get; set; }

        public DateTime DateCompleted { get; set; }
    }
}
