/*
 * Gathers one staff member's training records, keyed by UserId, into health, further and other
 * lists. Each item in those lists points back through its Training member.
 */
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    public class StaffTrainingEntity
    {
        /// <summary>
        /// All three lists start empty, so items can be added straight away. The public setters can
        /// still swap the lists out.
        /// </summary>
        public StaffTrainingEntity()
        {
            HealthTraining = new List<HealthTrainingEntity>();
            FurtherTraining = new List<FurtherTrainingEntity>();
            OtherTraining = new List<OtherTrainingEntity>();
        }

        public StaffTrainingEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// There is no separate Id; UserId is the only key-like value in this class.
        /// </summary>
        public int UserId { get; set; }

        public UserEntity User { get; set; }

        public List<HealthTrainingEntity> HealthTraining { get; set; }

        public List<FurtherTrainingEntity> FurtherTraining { get; set; }

        public List<OtherTrainingEntity> OtherTraining { get; set; }
    }
}
