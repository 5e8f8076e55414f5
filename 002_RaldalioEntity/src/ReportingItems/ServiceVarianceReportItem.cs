using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report2 for EditServiceVariance -> shows serive/appointment type variance and the start/end date of all appointments linked to it and their creators
    /// </summary>
    [DataContract]
    public class ServiceVarianceReportItem
    {
        /// <summary>
        /// Service Variance Client name
        /// </summary>
        [DataMember]
        public string ClientName { get; set; }

        /// <summary>
        /// Service Variance AppointmentType
        /// </summary>
        [DataMember]
        public string AppointmentType { get; set; }

        /// <summary>
        /// Service Variance Service Type
        /// </summary>
        [DataMember]
        public string AppointmentServiceType { get; set; }

        /// <summary>
        /// Primary Service Type
        /// </summary>
        [DataMember]
        public string PrimaryServiceType { get; set; }

        /// <summary>
        /// Date of appointment
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        /// <summary>
        /// Start of appointment
        /// </summary>
        [DataMember]
        public TimeSpan Start { get; set; }

        /// <summary>
        /// End of appointment
        /// </summary>
        [DataMember]
        public TimeSpan End { get; set; }

        /// <summary>
        /// Creator of appointment
        /// </summary>
        [DataMember]
        public string Creator { get; set; }
    }
}
