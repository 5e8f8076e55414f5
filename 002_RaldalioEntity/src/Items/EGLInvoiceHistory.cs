/*
 * History record of one EGL invoice line, giving client name, service span and amount, tied to a
 * ProcessedClaimsHistory by HistoryId.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Has no DataContract attribute, so DataContractSerializer ignores the DataMember marks here.
    /// </summary>
    public class EGLInvoiceHistory
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int HistoryId { get; set; }

        [DataMember]
        public ProcessedClaimsHistory History { get; set; }

        [DataMember]
        public string ClientName { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime End { get; set; }

        [DataMember]
        public double Amount { get; set; }
    }
}
