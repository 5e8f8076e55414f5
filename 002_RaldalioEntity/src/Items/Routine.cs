/*
 * One routine entry for a user: day of week, time of day, task or service, its length in hours as
 * a float, equipment and a note.
 */
using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.General;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract]
    public class Routine
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int UserId { get; set; }
        /// <summary>
        /// DayofWeek uses RoutineDayOfWeek from the shared enums, not System.DayOfWeek.
        /// </summary>
        [DataMember]
        public RoutineDayOfWeek DayofWeek { get; set; }
        [DataMember]
        public DateTime TimeofDay { get; set; }
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public string TaskOrService { get; set; }
        [DataMember]
        public float TaskLenght { get; set; }
        [DataMember]
        public string Equipment { get; set; }
    }
}
