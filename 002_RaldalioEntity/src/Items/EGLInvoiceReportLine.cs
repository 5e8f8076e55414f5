/*
 * One line of an EGL invoice report: client, NHI number, service span and amount, a flag for
 * inclusion in the invoice, and the claims behind it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class EGLInvoiceReportLine
    {
        [Browsable(false)] [DataMember] public int ServiceDocumentId { get; set; }
        [Browsable(false)] [DataMember] public int ClientId { get; set; }
        [DataMember] public int Id { get; set; }
        [DataMember] public int InvoiceReportId { get; set; }
        [DataMember] public string InvId { get; set; }
        [DataMember] public int LineId { get; set; }
        [DataMember] public string ClientName { get; set; }
        [DataMember] public string NHINumber { get; set; }
        [DataMember] public DateTime Start { get; set; }
        [DataMember] public DateTime End { get; set; }
        [DataMember] public double Amount { get; set; }
        [DataMember] public bool IncludeInInvoice { get; set; }
        /// <summary>
        /// The initializer runs only on construction. DataContractSerializer skips constructors, so
        /// a deserialized line holds whatever list the data carries, or null if the member is
        /// absent.
        /// </summary>
        [DataMember] public List<EGLInvoiceReportLineClaim> LineClaims { get; set; } = new List<EGLInvoiceReportLineClaim>();
    }
}
