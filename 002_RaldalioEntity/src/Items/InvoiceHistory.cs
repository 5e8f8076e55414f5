/*
 * Header of one processed history entry: name, date, user id and user name, and a history type. It
 * also holds the service claims, appointments and the QUAVAVAN, FFS and EGL invoice history lines
 * that belong to it.
 */
using Raldalio.Shared.Enums.Service;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class InvoiceHistory
    {
        /// <summary>
        /// Starts every list empty so callers can add at once. DataContractSerializer does not run
        /// constructors, so deserialized lists hold only what the data carries, or null if absent.
        /// </summary>
        public InvoiceHistory()
        {
            ServiceClaims = new List<ServiceClaim>();
            QUAVAVANInvoiceHistory = new List<QUAVAVANInvoiceHistory>();
            FFSInvoiceHistory = new List<FFSInvoiceHistory>();
            EGLInvoiceHistory = new List<EGLInvoiceHistory>();
            Appointments = new List<Appointment>();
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
        /// User is a plain name string, set separately from UserId; nothing here links the two.
        /// </summary>
        [DataMember]
        public string User { get; set; }

        [DataMember]
        public ProcessHistoryType HistoryType { get; set; }

        [DataMember]
        public List<ServiceClaim> ServiceClaims { get; set; }

        [DataMember]
        public List<Appointment> Appointments { get; set; }

        [DataMember]
        public List<QUAVAVANInvoiceHistory> QUAVAVANInvoiceHistory { get; set; }

        [DataMember]
        public List<FFSInvoiceHistory> FFSInvoiceHistory { get; set; }

        [DataMember]
        public List<EGLInvoiceHistory> EGLInvoiceHistory { get; set; }
    }
}
