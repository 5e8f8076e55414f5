/*
 * Records one review of a staff member: which user, the review type, the review and completion
 * dates, and the attached documents, with Clone delegating to EntityHelper.ShallowCopyEntity.
 */
using System;
using System.Collections.Generic;
using Raldalio.Shared.Enums.Forms;

namespace Raldalio.Entity.Entity
{
    public class StaffReviewEntity
    {
        public StaffReviewEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        public StaffReviewType ReviewType { get; set; }

        public DateTime ReviewDate { get; set; }
        /// <summary>
        /// Not nullable, so a review that has not been completed still holds a value,
        /// DateTime.MinValue by default, rather than null.
        /// </summary>
        public DateTime CompletedDate { get; set; }
        public virtual ICollection<StaffReviewDocumentEntity> Documents { get; set; }
    }
}
