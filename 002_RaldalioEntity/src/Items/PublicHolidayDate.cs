/*
 * One public holiday with its name, date, a MondayDate and a holiday type.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Administration;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class PublicHolidayDate
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public DateTime MondayDate { get; set; }

        [DataMember]
        public PublicHolidayType HolidayType { get; set; }

        /// <summary>
        /// Builds an expression tree that matches any DateTime on the same calendar day as rhs,
        /// ignoring the time of day. For example, 14:30 on a day matches midnight of that day.
        /// </summary>
        public static Expression<Func<DateTime, bool>> MyEquals(DateTime rhs)
        {
            return lhs => DateTime.Equals(lhs.Date.Date, rhs.Date) && DateTime.Equals(lhs.Date.Date, rhs.Date);
        }
    }
}
