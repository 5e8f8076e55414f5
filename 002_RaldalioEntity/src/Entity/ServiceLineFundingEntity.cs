/*
 * Holds the funding set-up of one service line. It covers bank account and payment details, the
 * support and admin allocation types, and the bulk funding type. It also holds a set of float
 * rates and fees, and admin percentages both as a single figure and as a list. The constructor
 * seeds AdminPercentages with an empty list, and Clone hands the whole instance to
 * EntityHelper.ShallowCopyEntity.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Service;
using AllocationType = Raldalio.Shared.Enums.Administration.AllocationType;

namespace Raldalio.Entity.Entity
{
    public class ServiceLineFundingEntity
    {
        public ServiceLineFundingEntity()
        {
            // Starts empty so a newly built instance can be added to without a null check; the
            // public setter can still replace it, including with null.
            AdminPercentages = new List<AdminPercentageEntity>();
        }

        public ServiceLineFundingEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        [DataMember] public int ServiceLineId { get; set; }

        [DataMember] public ServiceLineEntity ServiceLine { get; set; }

        [DataMember] public string BankAccount { get; set; }

        [DataMember] public string BankAccountName { get; set; }

        [DataMember] public string Particulars { get; set; }

        [DataMember] public string Code { get; set; }

        [DataMember] public string Reference { get; set; }

        /// <summary>
        /// AllocationType here is the Administration enum, fixed by the using alias at the top of
        /// the file, and the same holds for AdminAllocationType.
        /// </summary>
        [DataMember] public AllocationType SupportAllocationType { get; set; }

        [DataMember] public AllocationType AdminAllocationType { get; set; }

        [DataMember] public BulkFundingType BulkFundingType { get; set; }

        [DataMember] public float SetupFee { get; set; }

        [DataMember] public float SleepoverRate { get; set; }

        [DataMember] public float PHSleepoverRate { get; set; }

        [DataMember] public float DirectSupportRate { get; set; }

        [DataMember] public float MileageRate { get; set; }

        [DataMember] public float MaxMileageRate { get; set; }

        [DataMember] public float ConsumablesRate { get; set; }

        [DataMember] public float PublicHolidayRate { get; set; }

        [DataMember] public float CoordinationIncluded { get; set; }

        [DataMember] public float CoordinationRate { get; set; }

        [DataMember] public float Accrual { get; set; }

        [DataMember] public string Notes { get; set; }

        /// <summary>
        /// The internal setter means only code in this assembly can assign it, while any caller can
        /// read it.
        /// </summary>
        [DataMember] public string ServicesPurchased { get; internal set; }

        [DataMember] public float AdminPercentage { get; set; }

        [DataMember] public List<AdminPercentageEntity> AdminPercentages { get; set; }
    }
}
