/*
 * Stores one direct-support claim row from a processed claims run: the person, the period and the
 * total amount. The total is broken down into sleepover, direct support, coordination and public
 * holiday hours and mileage, each paired with a cost, plus consumables cost and weeks.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class DirectSupportClaimHistoryEntity
    {
        public int Id { get; set; }

        /// <summary>
        /// Links the row to the run that lists it in DirectSupportHistory.
        /// </summary>
        public int HistoryId { get; set; }

        public ProcessedClaimsHistoryEntity History { get; set; }

        public string FullName { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public double Amount { get; set; }

        public double SleepoverHours { get; set; }

        public double SleepoverCost { get; set; }

        public double DirectSupportHours { get; set; }

        public double DirectSupportCost { get; set; }

        public double Mileage { get; set; }

        public double MileageCost { get; set; }

        public double ConsumablesCost { get; set; }

        public double CoordinationHours { get; set; }

        public double CoordinationCost { get; set; }

        public double PublicHolidayHours { get; set; }

        public double PublicHolidayCost { get; set; }

        public double Weeks { get; set; }

        /// <summary>
        /// FundingPurpose is kept as text here, not as the FundingPurpose enum that
        /// PaymentInformationEntity uses.
        /// </summary>
        public string FundingPurpose { get; set; }
    }
}
