using System;
using Raldalio.Shared.Enums.General;

namespace Raldalio.Entity.Entity
{
    public class RoutineEntity
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        public RoutineDayOfWeek DayofWeek { get; set; }

        public DateTime TimeofDay { get; set; }

        public string Note { get; set; }

        public string TaskOrService { get; set; }

        /// <summary>
        /// Keep the spelling, because other code binds to this exact property name.
        /// </summary>
        public float TaskLenght { get; set; }

        public string Equipment { get; set; }
    }
}
