/*
 * Audit trail records. An Audit names the acting user, the optional staff and client involved, the
 * kind of change, the type and id of the object touched, and when it happened. It owns a
 * collection of AuditEdit rows, each holding one property's old and new value as strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.General;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class AuditEdit
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int AuditId { get; set; }

        [DataMember]
        public Audit Audit { get; set; }

        [DataMember]
        public string PropertyName { get; set; }

        [DataMember]
        public string OldValue { get; set; }

        [DataMember]
        public string NewValue { get; set; }
    }

    [DataContract]
    public class Audit
    {
        public Audit ()
        {
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User Staff { get; set; }

        [DataMember]
        public int? StaffId { get; set; }

        [DataMember]
        public User Client { get; set; }

        [DataMember]
        public int? ClientId { get; set; }

        [DataMember]
        public AuditType AuditType { get; set; }

        [DataMember]
        public AuditObject AuditObject { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        /// <summary>
        /// Only meaningful together with AuditObject, since the id alone doesn't say which kind of
        /// object changed.
        /// </summary>
        [DataMember]
        public int ObjectId { get; set; }

        /// <summary>
        /// The constructor does not set this, so it is null until assigned.
        /// </summary>
        [DataMember]
        public ICollection<AuditEdit> AuditEdits { get; set; }
    }
}
