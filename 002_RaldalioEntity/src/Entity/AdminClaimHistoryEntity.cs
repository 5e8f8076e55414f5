/*
 * Stores one admin-fee row from a processed claims run: the covered period, the amount, the admin
 * percentage, the weekly amount and the weeks.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class AdminClaimHistoryEntity
    {
        public int Id { get; set; }

        /// <summary>
        /// Links the row to the run that lists it in AdminInvoiceHistory.
        /// </summary>
        public int HistoryId { get; set; }

        public ProcessedClaimsHistoryEntity History { get; set; }

        public string FullName { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public double Amount { get; set; }

        public double AdminPercentage { get; set; }

        public double WeeklyAmount { get; set; }

        public double Weeks { get; set; }
    }
}
