/*
 * Records a user's exit from service: reason, outcomes, exit date, the date a letter was sent, and
 * notes. It holds the same exit fields as ExitDocument, but attaches to a User by UserId rather
 * than to a service line.
 */
using Raldalio.Shared.Enums.User;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    public class ServiceExit
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public User User { get; set; }
        [DataMember]
        public ReasonForExit Reasons { get; set; }
        [DataMember]
        public string OutcomesAchieved { get; set; }
        [DataMember]
        public DateTime ExitDate { get; set; }
        [DataMember]
        public DateTime ExitLetterSent { get; set; }
        [DataMember]
        public string Notes { get; set; }

    }
}
