/*
 * An audit record of one action on an object identified by AuditObject and ObjectId. It is tied to
 * a user and optionally to a staff member and a client, and carries its edits.
 */
using Raldalio.Shared.Enums.General;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class AuditEntity
    {
        public AuditEntity()
        {
            AuditEdits = new HashSet<AuditEditEntity>();
        }

        public AuditEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int UserId { get; set; }
        [ForeignKey("UserId")]
        public UserEntity User { get; set; }

        public int? StaffId { get; set; }
        [ForeignKey("StaffId")]
        public UserEntity Staff { get; set; }

        public int? ClientId { get; set; }
        [ForeignKey("ClientId")]
        public UserEntity Client { get; set; }


        public AuditType AuditType { get; set; }

        public AuditObject AuditObject { get; set; }


        public DateTime Date { get; set; }

        public int ObjectId { get; set; }

        public ICollection<AuditEditEntity> AuditEdits { get; set; }

        /// <summary>
        /// Checks only the first non-null of User, Staff and Client, in that order, using
        /// case-sensitive Contains. With User null and Staff.FullName "A B", the name "B" gives
        /// true and Client is never read. If all three are null, the result is false.
        /// </summary>
        public bool HasName(string name)
        {
            bool res = false;
            if (User != null) res = User.FullName.Contains(name);
            else if (Staff != null) res = Staff.FullName.Contains(name);
            else if (Client != null) res = Client.FullName.Contains(name);
            return res;
        }
    }
}
