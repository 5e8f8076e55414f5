using System;
using System.Runtime.Serialization;
using Raldalio.Utilities;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item for MYOB Invoicing
    /// </summary>
    [DataContract]
    public class MYOBInvoicingReportItem
    {
        /// <summary>
        /// Date, just a date of generation
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        /// <summary>
        /// Description of the service
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// AccountNumber
        /// </summary>
        [DataMember]
        public string AccountNumber { get; set; }

        /// <summary>
        /// Amount BEFORE GST
        /// </summary>
        [DataMember]
        public float Amount { get; set; }

        /// <summary>
        /// Amount INCLUDING GST
        /// </summary>
        [DataMember]
        public float AmountIncGST { get; set; }

        /// <summary>
        /// Job
        /// </summary>
        [DataMember]
        public string Job { get; set; }

        /// <summary>
        /// Journal Memo
        /// </summary>
        [DataMember]
        public string JournalMemo { get; set; }

        /// <summary>
        /// GST code
        /// </summary>
        [DataMember]
        public string GSTCode { get; set; }

        /// <summary>
        /// GST only value
        /// </summary>
        [DataMember]
        public float GSTAmount { get; set; }

        /// <summary>
        /// Card ID of the client
        /// </summary>
        [DataMember]
        public string CardID { get; set; }

        /// <summary>
        /// Rounded number of seconds to avoid multiple rounds, it also might prevent from the output being rounded twice,
        /// once before getting to cents and once after
        /// </summary>
        public int rounded;
    }
}
