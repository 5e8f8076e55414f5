/*
 * Records one other training item for a staff member, classed by TrainingType and kept in the
 * owning StaffTrainingEntity's OtherTraining list.
 */
using System;
using Raldalio.Shared.Enums.Training;

namespace Raldalio.Entity.Entity
{
    public class OtherTrainingEntity
    {
        public OtherTrainingEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int UserId { get; set; }

        public StaffTrainingEntity Training { get; set; }

        public TrainingType Type { get; set; }

        public string Details { get; set; }

        public DateTime DateCompleted { get; set; }
    }
}
