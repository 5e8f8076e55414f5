/*
 * Invoice report header together with its lines. One header holds a separate list for each line
 * kind: FFS, QUAVAVAN and EGL invoice lines, admin and support claim lines, setup fee lines and
 * direct credit schedule lines. Invoice date, begin, end and the amount fields are nullable, so a
 * report can exist before they are filled.
 */
using Raldalio.Shared.Enums.Invoicing;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class InvoiceReport
    {
        [DataMember] public int Id { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public DateTime Date { get; set; }

        [DataMember] public string InvId { get; set; }

        [DataMember] public InvoiceReportType ReportType { get; set; }

        /// <summary>
        /// Uses HistoryType, a different enum from the ProcessHistoryType on InvoiceHistory.
        /// </summary>
        [DataMember] public HistoryType HistoryType { get; set; }

        [DataMember] public int UserId { get; set; }

        [DataMember] public User User { get; set; }

        [DataMember] public string Provider { get; set; }

        [DataMember] public DateTime? InvDate { get; set; }

        [DataMember] public DateTime? InvBegin { get; set; }

        [DataMember] public DateTime? InvEnd { get; set; }

        /// <summary>
        /// InvTotal, GST and Total are stored independently; nothing here computes one from the
        /// others.
        /// </summary>
        [DataMember] public double? InvTotal { get; set; }

        [DataMember] public double? GST { get; set; }

        [DataMember] public double? Total { get; set; }

        /// <summary>
        /// Each line list starts empty on construction. After deserialization it holds what the
        /// data carries, since DataContractSerializer runs no initializers.
        /// </summary>
        [DataMember] public List<FFSInvoiceReportLine> FFSLines { get; set; } = new List<FFSInvoiceReportLine>();

        [DataMember] public List<QUAVAVANInvoiceReportLine> QUAVAVANLines { get; set; } = new List<QUAVAVANInvoiceReportLine>();

        [DataMember] public List<EGLInvoiceReportLine> EGLLines { get; set; } = new List<EGLInvoiceReportLine>();

        [DataMember] public List<AdminClaimReportLine> AdminClaimLines { get; set; } = new List<AdminClaimReportLine>();

        [DataMember] public List<SupportClaimReportLine> SupportClaimLines { get; set; } = new List<SupportClaimReportLine>();

        [DataMember] public List<SetupFeeReportLine> SetupFeeLines { get; set; } = new List<SetupFeeReportLine>();

        [DataMember] public List<DirectCreditScheduleReportLine> DirectCreditScheduleLines { get; set; } = new List<DirectCreditScheduleReportLine>();
    }
}
