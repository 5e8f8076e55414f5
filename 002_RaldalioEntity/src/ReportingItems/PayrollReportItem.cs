using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item entity for the payroll report
    /// </summary>
    [DataContract]
    public class PayrollReportItem
    {
        /// <summary>
        /// Date
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        /// <summary>
        /// Staff Name
        /// </summary>
        [DataMember]
        public string StaffName { get; set; }
        
        /// <summary>
        /// Staff ID/Username
        /// </summary>
        [DataMember]
        public string UserId { get; set; }

        /// <summary>
        /// Payroll Code
        /// </summary>
        [DataMember]
        public string PayrollCode { get; set; }
        
        /// <summary>
        /// Hours
        /// </summary>
        [DataMember]
        public float Hours { get; set; }

        /// <summary>
        /// Cell Phone Allowance true/false
        /// </summary>
        [DataMember]
        public bool CellPhoneAllowance { get; set; }
    }
}
