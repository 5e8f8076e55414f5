/*
 * Holds the itemised cost breakdown of one ServiceClaim, keyed by ServiceClaimId: hours and costs
 * per support category, mileage, consumables, setup fee, and the weekly amount, admin percentage
 * and weeks.
 */
using DelegateDecompiler;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
	[Serializable,DataContract]
	public class ServiceClaimBreakdown
	{
		/// <summary>
		/// Delegates to EntityHelper.ShallowCopyEntity; the double fields are value types, so only
		/// the ServiceClaim reference can end up shared between the original and the copy.
		/// </summary>
		public ServiceClaimBreakdown Clone()
		{
			return EntityHelper.ShallowCopyEntity(this);
		}

		[DataMember]
		public int ServiceClaimId { get; set; }
		[DataMember]
		public ServiceClaim ServiceClaim { get; set; }
		[DataMember]
		public double SetupFee { get; set; }
		[DataMember]
		public double SleepoverHours { get; set; }
		[DataMember]
		public double SleepoverCost { get; set; }
		[DataMember]
		public double DirectSupportHours { get; set; }
		[DataMember]
		public double DirectSupportCost { get; set; }
		[DataMember]
		public double Mileage { get; set; }
		[DataMember]
		public double MileageCost { get; set; }
		[DataMember]
		public double ConsumablesCost { get; set; }
		[DataMember]
		public double CoordinationHours { get; set; }
		[DataMember]
		public double CoordinationCost { get; set; }
		[DataMember]
		public double PublicHolidayHours { get; set; }
		[DataMember]
		public double PublicHolidayCost { get; set; }
		/// <summary>
		/// WeeklyAmount, AdminPercentage and Weeks are stored values and are not computed from the
		/// category costs above.
		/// </summary>
		[DataMember]
		public double WeeklyAmount { get; set; }
		[DataMember]
		public double AdminPercentage { get; set; }
		[DataMember]
		public double Weeks { get; set; }
	}
}
