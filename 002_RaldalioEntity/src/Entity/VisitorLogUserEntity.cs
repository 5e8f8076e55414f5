/*
 * One visitor's sign-in record: full name, company, an optional RaldalioId, sign-in and sign-out
 * times, the coordinator they are linked to, and whether they need assistance.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class VisitorLogUserEntity
    {
        public VisitorLogUserEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        /// <summary>
        /// Nullable, so a visitor need not carry this id.
        /// </summary>
        public int? RaldalioId { get; set; }

        public string FullName { get; set; }

        public DateTime SignIn { get; set; }

        /// <summary>
        /// Non-nullable, so a sign-out that has not been recorded holds default(DateTime) unless a
        /// value is set.
        /// </summary>
        public DateTime SignOut { get; set; }

        public int CoordinatorId { get; set; }

        public UserEntity Coordinator { get; set; }

        public string Company { get; set; }

        public bool NeedsAssistance { get; set; }
    }
}
