/*
 * Describes one public holiday by name, date, type and whether it is Mondayised.
 */
using Raldalio.Shared.Enums.Administration;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class PublicHoliday
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public DateTime Date { get; set; }
        [DataMember]
        public bool IsMondayized { get; set; }
        [DataMember]
        public PublicHolidayType Type { get; set; }
        /// <summary>
        /// IsRecurring has no DataMember, so DataContractSerializer neither writes nor reads it; a
        /// holiday deserialized that way has it false.
        /// </summary>
        public bool IsRecurring { get; set; }
    }
}
