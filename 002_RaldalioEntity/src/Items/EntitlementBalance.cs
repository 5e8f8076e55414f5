/*
 * Plain totals for one period ending on EndDate: hours worked, days paid and amount; UserId is a
 * string here, unlike the int ids elsewhere.
 */
using System;

namespace Raldalio.Entity.Items
{
    public class EntitlementBalance
    {
        public DateTime EndDate { get; set; }
        public string PeriodType { get; set; }
        public string UserId { get; set; }
        public double HoursWorked { get; set; }
        public double DaysPaid { get; set; }
        public double Amount { get; set; }
    }
}
