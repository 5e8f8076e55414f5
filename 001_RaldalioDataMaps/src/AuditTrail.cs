using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.General;

namespace Raldalio.Data
{
    /// <summary>
    /// Writes an audit row for a change that the caller has already saved, with one edit row per simple
    /// property whose value differs between the old and the new copy of the record.
    /// </summary>
    public static class AuditTrail
    {
        public static void Audit(RaldalioDevDB db, int auditUserId, int? staffId = null, int? clientId = null, int? objectId = 0, AuditObject auditObject = default, AuditType auditType = default)
        {
            db.Audits.Add(NewAudit(auditUserId, staffId, clientId, objectId ?? 0, auditObject, auditType));
            db.SaveChanges();
        }

        public static void Audit<T>(RaldalioDevDB db, int auditUserId, int? staffId = null, int? clientId = null, int objectId = 0, AuditObject auditObject = default, AuditType auditType = default, T oldData = null, T newData = null) where T : class
        {
            db.Audits.Add(NewAudit(auditUserId, staffId, clientId, objectId, auditObject, auditType, Edits(oldData, newData)));
            db.SaveChanges();
        }

        public static async Task AuditAsync(RaldalioDevDB db, int auditUserId, int? staffId = null, int? clientId = null, int objectId = 0, AuditObject auditObject = default, AuditType auditType = default)
        {
            db.Audits.Add(NewAudit(auditUserId, staffId, clientId, objectId, auditObject, auditType));
            await db.SaveChangesAsync();
        }

        public static Task AuditAsync<T>(RaldalioDevDB db, int auditUserId, int? staffId, int? clientId, int objectId, AuditObject auditObject, AuditType auditType, T newData) where T : class
        {
            return AuditAsync(db, auditUserId, staffId, clientId, objectId, auditObject, auditType, null, newData);
        }

        public static async Task AuditAsync<T>(RaldalioDevDB db, int auditUserId, int? staffId = null, int? clientId = null, int objectId = 0, AuditObject auditObject = default, AuditType auditType = default, T oldData = null, T newData = null) where T : class
        {
            db.Audits.Add(NewAudit(auditUserId, staffId, clientId, objectId, auditObject, auditType, Edits(oldData, newData)));
            await db.SaveChangesAsync();
        }

        private static AuditEntity NewAudit(int auditUserId, int? staffId, int? clientId, int objectId, AuditObject auditObject, AuditType auditType, IEnumerable<AuditEditEntity> edits = null)
        {
            var audit = new AuditEntity
            {
                UserId = auditUserId,
                StaffId = staffId,
                ClientId = clientId,
                ObjectId = objectId,
                AuditObject = auditObject,
                AuditType = auditType,
                Date = DateTime.Now
            };
            foreach (var edit in edits ?? Enumerable.Empty<AuditEditEntity>())
                audit.AuditEdits.Add(edit);
            return audit;
        }

        /// <summary>
        /// Compares the values of the simple properties (numbers, strings, dates, enums); navigation
        /// properties and collections are not part of an edit.
        /// </summary>
        private static IEnumerable<AuditEditEntity> Edits<T>(T oldData, T newData) where T : class
        {
            var type = (newData ?? oldData)?.GetType();
            if (type == null)
                yield break;
            foreach (var property in type.GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var valueType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (!valueType.IsPrimitive && !valueType.IsEnum && valueType != typeof(string) && valueType != typeof(decimal)
                    && valueType != typeof(DateTime) && valueType != typeof(TimeSpan) && valueType != typeof(Guid))
                    continue;
                var oldValue = oldData == null ? null : property.GetValue(oldData)?.ToString();
                var newValue = newData == null ? null : property.GetValue(newData)?.ToString();
                if (oldValue != newValue)
                    yield return new AuditEditEntity { PropertyName = property.Name, OldValue = oldValue, NewValue = newValue };
            }
        }
    }
}
