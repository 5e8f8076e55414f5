/*
 * Groups one user's invoicing and claim output by kind, with one list per report line type; every
 * list starts empty rather than null, so callers can add or count lines without null checks.
 */
using System.Collections.Generic;
using Raldalio.Entity.Items;

namespace Raldalio.Entity.ReportingItems.Invoicing
{
    public class UserInvoicingResult
    { 
        /// <summary>
        /// Holds the same line type that FFSInvoicingReportResult.Items carries.
        /// </summary>
        public List<FFSInvoiceReportLine> FFS { get; set; } = new List<FFSInvoiceReportLine>();

        public List<QUAVAVANInvoiceReportLine> QUAVAVAN { get; set; } = new List<QUAVAVANInvoiceReportLine>();

        public List<EGLInvoiceReportLine> EGL { get; set; } = new List<EGLInvoiceReportLine>();

        public List<AdminClaimReportLine> Admin { get; set; } = new List<AdminClaimReportLine>();

        public List<SupportClaimReportLine> Support { get; set; } = new List<SupportClaimReportLine>();

        public List<DirectCreditScheduleReportLine> DirectCreditSchedule { get; set; } = new List<DirectCreditScheduleReportLine>();

        public List<SetupFeeReportLine> SetupFees { get; set; } = new List<SetupFeeReportLine>();
    }
}
