using System;

namespace Raldalio.Entity.Entity
{
    public class TimePeriodEntity
    {
        public int Id { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }
    }
}
