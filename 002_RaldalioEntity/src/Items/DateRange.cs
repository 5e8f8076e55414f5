/*
 * Serializable date span with a type and an optional week number, offering a short and a full text
 * form of the range.
 */
using Raldalio.Shared.Enums.Administration;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class DateRange
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public DateRangeType Type { get; set; }
        [DataMember] public DateTime StartDate { get; set; }
        [DataMember] public DateTime EndDate { get; set; }
        [DataMember] public int? Week { get; set; }

        /// <summary>
        /// Joins both dates in the current culture's short date format with " - " and drops the
        /// time of day.
        /// </summary>
        public string ToShortDateString()
        {
            return StartDate.ToShortDateString() + " - " + EndDate.ToShortDateString();
        }

        public override string ToString()
        {
            // Keeps the time of day, using the current culture's default DateTime format for each
            // end.
            return StartDate.ToString() + " - " + EndDate.ToString();
        }
    }

}
