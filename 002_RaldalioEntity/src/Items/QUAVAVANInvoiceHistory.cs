/*
 * History record of one QUAVAVAN invoice line, tied to a ProcessedClaimsHistory by HistoryId. It
 * holds invoice and line ids, NHI, service, volume, service span, line total and name.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class QUAVAVANInvoiceHistory
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int HistoryId { get; set; }

        [DataMember]
        public ProcessedClaimsHistory History { get; set; }

        [DataMember]
        public string InvId { get; set; }

        [DataMember]
        public int LineId { get; set; }

        [DataMember]
        public string NHI { get; set; }

        /// <summary>
        /// ServiceID differs in case from ServiceId on the report line, so the two map to different
        /// data member names.
        /// </summary>
        [DataMember]
        public string ServiceID { get; set; }

        [DataMember]
        public double Volume { get; set; }

        [DataMember]
        public DateTime ServiceStart { get; set; }

        [DataMember]
        public DateTime ServiceEnd { get; set; }

        [DataMember]
        public double LineTotal { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
