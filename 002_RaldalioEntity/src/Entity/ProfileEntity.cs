using System;
using Raldalio.Shared.Enums.User;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// Personal details of one user, keyed by the user's Id.
    /// </summary>
    public class ProfileEntity
    {
        public ProfileEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        public Title Title { get; set; }

        public DateTime DateOfBirth { get; set; }

        public Gender Gender { get; set; }

        public string OtherGender { get; set; }

        public string Notes { get; set; }

        public float FaceToFaceHours { get; set; }

        public string FaceToFaceNotes { get; set; }
    }
}
