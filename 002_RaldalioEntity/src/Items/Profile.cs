/*
 * Holds a user's personal profile, including title, ethnicity, birth date, gender with a free-text
 * other, notes, photo bytes and face-to-face hours. GetAge turns DateOfBirth into whole years.
 */
using Raldalio.Shared.Enums.User;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract]
    public class Profile
    {
        public Profile()
        {
        }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public Shared.Enums.User.Title Title { get; set; }

        [DataMember]
        public Ethnicity Ethncity { get; set; }

        [DataMember]
        public DateTime DateOfBirth { get; set; }

        [DataMember]
        public Shared.Enums.User.Gender Gender { get; set; }

        [DataMember]
        public string OtherGender { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public byte[] Photo { get; set; }

        [DataMember]
        public float FaceToFaceHours { get; set; }

        [DataMember]
        public string FaceToFaceNotes { get; set; }

        /// <summary>
        /// Encodes each date as a yyyymmdd integer and divides the difference by 10000. A birthday
        /// not yet reached this year therefore costs one year without any month or day comparison.
        /// </summary>
        public int GetAge()
        {
            DateTime today = DateTime.Today;

            // Example: birth on month 6 day 15 of year Y, today month 6 day 14 of year Y+30. The
            // gap is 300000 - 1 = 299999, which gives 29; one day later it is 300000, giving 30.
            int todayAsInt = today.Year * 100 * 100 + today.Month * 100 + today.Day;
            int dobAsInt = (DateOfBirth.Year * 100 * 100 + DateOfBirth.Month * 100 + DateOfBirth.Day);

            // Integer division truncates toward zero, so a birth date up to a year ahead returns
            // 0, and an unset DateOfBirth (DateTime.MinValue) counts from year 1.
            return (todayAsInt - dobAsInt) / 10000;
        }
    }
}
