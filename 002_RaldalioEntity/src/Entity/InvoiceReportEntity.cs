using System;
using System.Collections.Generic;
using Raldalio.Shared.Enums.Invoicing;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One generated invoice report. Its lines sit in one table per line kind; which kinds are
    /// filled depends on ReportType.
    /// </summary>
    public class InvoiceReportEntity
    {
        public InvoiceReportEntity()
        {
            FFSLines = new List<FFSInvoiceReportLineEntity>();
            QUAVAVANLines = new List<QUAVAVANInvoiceReportLineEntity>();
            EGLLines = new List<EGLInvoiceReportLineEntity>();
            AdminClaimLines = new List<AdminClaimReportLineEntity>();
            SupportClaimLines = new List<SupportClaimReportLineEntity>();
            DirectCreditScheduleLines = new List<DirectCreditScheduleReportLineEntity>();
            SetupFeeLines = new List<SetupFeeReportLineEntity>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public DateTime Date { get; set; }

        public string InvId { get; set; }

        public InvoiceReportType ReportType { get; set; }

        public HistoryType HistoryType { get; set; }

        /// <summary>
        /// The user who generated the report.
        /// </summary>
        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        public string Provider { get; set; }

        public DateTime? InvDate { get; set; }

        public DateTime? InvBegin { get; set; }

        public DateTime? InvEnd { get; set; }

        public double? InvTotal { get; set; }

        public double? GST { get; set; }

        public double? Total { get; set; }

        public virtual ICollection<FFSInvoiceReportLineEntity> FFSLines { get; set; }

        public virtual ICollection<QUAVAVANInvoiceReportLineEntity> QUAVAVANLines { get; set; }

        public virtual ICollection<EGLInvoiceReportLineEntity> EGLLines { get; set; }

        public virtual ICollection<AdminClaimReportLineEntity> AdminClaimLines { get; set; }

        public virtual ICollection<SupportClaimReportLineEntity> SupportClaimLines { get; set; }

        public virtual ICollection<DirectCreditScheduleReportLineEntity> DirectCreditScheduleLines { get; set; }

        public virtual ICollection<SetupFeeReportLineEntity> SetupFeeLines { get; set; }
    }
}
