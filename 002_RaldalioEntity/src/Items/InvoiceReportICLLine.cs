/*
 * QUAVAVAN invoice report line and its claim links. Each line names a patient and NHI, a service,
 * volume over a service span, a line total and an include flag. LineClaims joins the line to
 * ServiceClaim records through QUAVAVANInvoiceReportLineClaim.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class QUAVAVANInvoiceReportLine
    {
        /// <summary>
        /// Hidden from property grids and generated grid columns, but still serialized.
        /// </summary>
        [Browsable(false)] [DataMember] public int ClientId { get; set; }
        [Browsable(false)] [DataMember] public int ServiceDocumentId { get; set; }
        [DataMember] public int Id { get; set; }
        [DataMember] public int InvoiceReportId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string InvId { get; set; }
        [DataMember] public int LineId { get; set; }
        [DataMember] public string NHI { get; set; }
        /// <summary>
        /// Spelled ServiceId here but ServiceID on QUAVAVANInvoiceHistory, so values are copied between
        /// them by hand.
        /// </summary>
        [DataMember] public string ServiceId { get; set; }
        [DataMember] public double Volume { get; set; }
        [DataMember] public DateTime ServiceStart { get; set; }
        [DataMember] public DateTime ServiceEnd { get; set; }
        [DataMember] public double LineTotal { get; set; }
        [DataMember] public bool IncludeInInvoice { get; set; }
        /// <summary>
        /// Starts empty on construction only; DataContractSerializer skips initializers, so after
        /// deserialization this is null if the member is absent.
        /// </summary>
        [DataMember] public List<QUAVAVANInvoiceReportLineClaim> LineClaims { get; set; } = new List<QUAVAVANInvoiceReportLineClaim>();
    }

    /// <summary>
    /// Join row between a report line and a service claim. ClaimId and Claim are set independently,
    /// so nothing here forces them to agree.
    /// </summary>
    [DataContract]
    public class QUAVAVANInvoiceReportLineClaim
    {
        [DataMember] public int Id { get; set; }

        [DataMember] public int LineId { get; set; }

        [DataMember] public int ClaimId { get; set; }

        [DataMember] public ServiceClaim Claim { get; set; }
    }
}
