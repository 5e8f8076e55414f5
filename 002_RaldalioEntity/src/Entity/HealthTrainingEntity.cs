/*
 * Records one health-training item for a staff member, with a TrainingLevel, details, and start
 * and completion dates. The item sits in the owning StaffTrainingEntity's HealthTraining list.
 */
using System;
using Raldalio.Shared.Enums.Training;

namespace Raldalio.Entity.Entity
{
    public class HealthTrainingEntity
    {
        public HealthTrainingEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int UserId { get; set; }

        public StaffTrainingEntity Training { get; set; }

        public TrainingLevel Level { get; set; }

        public string Details { get; set; }

        public DateTime DateStarted { get; set; }

        /// <summary>
        /// This is a non-nullable DateTime, so an unfinished item holds default(DateTime) unless a
        /// value is set.
        /// </summary>
        public DateTime DateCompleted { get; set; }
    }
}
