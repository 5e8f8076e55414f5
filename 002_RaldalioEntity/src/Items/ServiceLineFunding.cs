using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Service;
using AllocationType = Raldalio.Shared.Enums.Administration.AllocationType;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Funding, rates and payment details of one service line, keyed by ServiceLineId, with the
    /// dated admin percentages.
    /// </summary>
    [Serializable, DataContract]
    public class ServiceLineFunding
    {
        public ServiceLineFunding()
        {
            AdminPercentages = new List<AdminPercentage>();
        }

        [DataMember]
        public int ServiceLineId { get; set; }

        [DataMember]
        public string BankAccount { get; set; }

        [DataMember]
        public string BankAccountName { get; set; }

        [DataMember]
        public string Particulars { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Reference { get; set; }

        [DataMember]
        public AllocationType SupportAllocationType { get; set; }

        [DataMember]
        public AllocationType AdminAllocationType { get; set; }

        [DataMember]
        public BulkFundingType BulkFundingType { get; set; }

        [DataMember]
        public float SetupFee { get; set; }

        [DataMember]
        public float SleepoverRate { get; set; }

        [DataMember]
        public float PHSleepoverRate { get; set; }

        [DataMember]
        public float DirectSupportRate { get; set; }

        [DataMember]
        public float MileageRate { get; set; }

        [DataMember]
        public float MaxMileageRate { get; set; }

        [DataMember]
        public float ConsumablesRate { get; set; }

        [DataMember]
        public float PublicHolidayRate { get; set; }

        [DataMember]
        public float CoordinationIncluded { get; set; }

        [DataMember]
        public float CoordinationRate { get; set; }

        [DataMember]
        public float Accrual { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public string ServicesPurchased { get; set; }

        [DataMember]
        public List<AdminPercentage> AdminPercentages { get; set; }

        [DataMember]
        public float AdminPercentage { get; set; }

        /// <summary>
        /// The percentage (10 means ten percent) whose StartDate..EndDate holds the date, today
        /// when no date is given; 0 when no admin percentage covers it.
        /// </summary>
        public double GetAdminPercentage(DateTime? date = null)
        {
            DateTime day = date ?? DateTime.Now;
            AdminPercentage admin = AdminPercentages?.FirstOrDefault(p => p.StartDate <= day && day <= p.EndDate);
            return admin != null ? admin.Percentage : 0;
        }

        /// <summary>
        /// The admin fee on an amount at the percentage in force on the date (today when null):
        /// 1000 at 10 percent gives 100.
        /// </summary>
        public double GetAdministration(double amount, DateTime? date)
        {
            return amount * GetAdminPercentage(date) / 100.0;
        }

        /// <summary>
        /// The admin fee due on a document's allocation for the weeks from start up to end, at either
        /// frequency: the allocation is spread evenly over totalWeeks and each week is charged at the
        /// percentage in force that week.
        /// </summary>
        public double GetTotalAdministration(ServiceDocument document, DateTime start, DateTime end, double totalWeeks, AdminFrequency frequency)
        {
            if (totalWeeks <= 0)
                return 0;

            // One step per started week: a range of 10 days counts 2 weeks, an empty or reversed
            // range none.
            double total = 0;
            for (DateTime week = start; week < end; week = week.AddDays(7))
                total += GetAdministration(document.AnnualAllocation / totalWeeks, week);
            return total;
        }

        /// <summary>
        /// The admin fee due over the whole document, from its StartDate to its EndDate.
        /// </summary>
        public double GetTotalAdministration(ServiceDocument document, AdminFrequency frequency)
        {
            double totalWeeks = Math.Ceiling((document.EndDate - document.StartDate).TotalDays / 7.0);
            return GetTotalAdministration(document, document.StartDate, document.EndDate, totalWeeks, frequency);
        }
    }
}
