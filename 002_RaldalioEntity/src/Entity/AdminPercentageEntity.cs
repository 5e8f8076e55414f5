/*
 * Records a percentage that applies to one service line funding between StartDate and EndDate.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class AdminPercentageEntity
    {
        public AdminPercentageEntity()
        {
        }

        /// <summary>
        /// Passes this instance to EntityHelper.ShallowCopyEntity and returns the result typed as
        /// AdminPercentageEntity.
        /// </summary>
        public AdminPercentageEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int FundingId { get; set; }

        public ServiceLineFundingEntity Funding { get; set; }

        public double Percentage { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }
}
