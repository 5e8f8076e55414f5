/*
 * Records one issue of a property item: who or which service received it, a note, the issue and
 * return dates, and the ReturnStatus.
 */
using System;
using Raldalio.Shared.Enums.Property;

namespace Raldalio.Entity.Entity
{
    public class PropertyHistoryEntity
    {
        public PropertyHistoryEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int PropertyId { get; set; }

        public PropertyEntity Property { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// UserId and ServiceId are both nullable, so an entry can name a user, a service or
        /// neither; nothing here requires either one.
        /// </summary>
        public int? UserId { get; set; }

        public int? ServiceId { get; set; }

        public PropertyServicesEntity Service { get; set; }

        public UserEntity User { get; set; }

        public PropertyHistoryStatus ReturnStatus { get; set; }

        public DateTime IssueDate { get; set; }

        /// <summary>
        /// Non-nullable, so an item that has not been returned still holds default(DateTime) unless
        /// a value is set.
        /// </summary>
        public DateTime ReturnDate { get; set; }
    }
}
