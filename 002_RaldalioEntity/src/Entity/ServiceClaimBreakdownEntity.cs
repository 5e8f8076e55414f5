/*
 * Cost breakdown for one service claim. Sleepover, direct support, coordination and public holiday
 * hours and mileage are each paired with a cost, alongside consumables cost, weekly amount, admin
 * percentage and weeks. These fields match those of DirectSupportClaimHistoryEntity and
 * AdminClaimHistoryEntity.
 */
namespace Raldalio.Entity.Entity
{
    public class ServiceClaimBreakdownEntity
    {
        public ServiceClaimBreakdownEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// There is no Id property; the breakdown is tied to its claim only through ServiceClaimId
        /// and ServiceClaim.
        /// </summary>
        public int ServiceClaimId { get; set; }

        public ServiceClaimEntity ServiceClaim { get; set; }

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

        public double WeeklyAmount { get; set; }

        public double AdminPercentage { get; set; }

        public double Weeks { get; set; }
    }
}
