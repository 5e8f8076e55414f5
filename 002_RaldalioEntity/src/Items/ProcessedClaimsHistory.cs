/*
 * Records one claims processing run: its id, name, date, the user who ran it and its history type.
 * It also holds seven separate lists: service claims, admin, direct credit and direct support
 * histories, and three invoice histories. Nothing here fills the lists or ties their contents to
 * HistoryType.
 */
using Raldalio.Shared.Enums.Service;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class ProcessedClaimsHistory
    {
        /// <summary>
        /// Starts every list empty rather than null so callers can add at once.
        /// DataContractSerializer does not run constructors when deserializing, so a list absent
        /// from the payload comes back null.
        /// </summary>
        public ProcessedClaimsHistory()
        {
            ServiceClaims = new List<ServiceClaim>();
            DirectCreditHistory = new List<DirectCreditHistory>();
            AdminClaimsHistory = new List<AdminClaimHistory>();
            DirectSupportClaimsHistory = new List<DirectSupportClaimHistory>();
            QUAVAVANInvoiceHistory = new List<QUAVAVANInvoiceHistory>();
            FFSInvoiceHistory = new List<FFSInvoiceHistory>();
            EGLInvoiceHistory = new List<EGLInvoiceHistory>();
        }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public DateTime Date { get; set; }
        [DataMember]
        public int UserId { get; set; }
        /// <summary>
        /// User holds a name as text beside UserId, and the two are set independently.
        /// </summary>
        [DataMember]
        public string User { get; set; }
        [DataMember]
        public ProcessHistoryType HistoryType { get; set; }
        [DataMember]
        public List<ServiceClaim> ServiceClaims { get; set; }
        [DataMember]
        public List<AdminClaimHistory> AdminClaimsHistory { get; set; }
        [DataMember]
        public List<DirectCreditHistory> DirectCreditHistory { get; set; }
        [DataMember]
        public List<DirectSupportClaimHistory> DirectSupportClaimsHistory { get; set; }
        [DataMember]
        public List<QUAVAVANInvoiceHistory> QUAVAVANInvoiceHistory { get; set; }
        [DataMember]
        public List<FFSInvoiceHistory> FFSInvoiceHistory { get; set; }
        [DataMember]
        public List<EGLInvoiceHistory> EGLInvoiceHistory { get; set; }
    }
}
