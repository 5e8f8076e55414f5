/*
 * Record of a client's exit from a service: who the client is, the coordinators, the reason and
 * outcomes, and the related dates.
 */
using Raldalio.Shared.Enums.User;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class Exit
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public string ClientName { get; set; }
        [DataMember]
        public string NHINumber { get; set; }
        /// <summary>
        /// ServiceCode is typed as the ServiceType enum, not a string.
        /// </summary>
        [DataMember]
        public ServiceType ServiceCode { get; set; }
        [DataMember]
        public string Coordinator { get; set; }
        [DataMember]
        public string DalrifenCoordinator { get; set; }
        [DataMember]
        public ReasonForExit ReasonsForExit { get; set; }
        [DataMember]
        public string OutcomesAchieved { get; set; }
        [DataMember]
        public string Comments { get; set; }
        /// <summary>
        /// These three dates are nullable, so null means the event is not recorded. Non-nullable
        /// dates elsewhere instead default to DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? ExitLetterSent { get; set; }
        [DataMember]
        public DateTime? ExitDate { get; set; }
        [DataMember]
        public DateTime? ReferralDate { get; set; }
    }
}
