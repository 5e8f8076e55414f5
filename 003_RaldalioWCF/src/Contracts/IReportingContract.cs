/*
 * Declares the WCF reporting operations, and all but one return a list of report-item rows built
 * on the server. Most take a minimum and maximum DateTime as the report window. The invoicing
 * reports also take an invoiceId string, which the service receives exactly as the caller sends
 * it.
 */
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Raldalio.WCF.Contracts
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IReportingContract
    {
        /// <summary>
        /// Whether minimum and maximum are inclusive is decided by the implementation, because the
        /// contract carries only the two DateTime values.
        /// </summary>
        [OperationContract]
        List<PublicHolidayReportItem> PublicHolidayReport(DateTime minimum, DateTime maximum);

        [OperationContract]
        List<TimesheetReportItem> TimeSheetReport(int id, DateTime minimum, DateTime maximum);

        [OperationContract]
        List<TimesheetReportItem> TimeSheetDetailReport(DateTime minimum, DateTime maximum);

        [OperationContract]
        List<SupportReviewReportItem> SupportReviewReport();

        [OperationContract]
        List<CompletedHoursReportItem> CompletedHoursReport(DateTime minimum, DateTime maximum);

        [OperationContract]
        List<CoordinationHoursReportItem> CoordinationHoursReport(DateTime minimum, DateTime maximum);

        [OperationContract]
        List<AcceptingReportItem> AcceptingReport(DateTime minimum, DateTime maximum);

        [OperationContract]
        List<PayrollReportItem> PayrollReport(DateTime minimum, DateTime maximum);

        [OperationContract]
        List<ConflictingReportItem> ConflictReport();

        [OperationContract]
        List<MissingAppointmentsReportItem> MissingAppointmentsReport(DateTime minimum, DateTime maximum);

        [OperationContract]
        List<AuditReportItem> AuditReport();

        [OperationContract]
        List<GoalCompletionReportItem> GoalCompletionReport();

        [OperationContract]
        List<StaffReportItem> StaffReport();

        /// <summary>
        /// This is the only report that takes a single date with an id; the id and the week it
        /// selects are interpreted server-side.
        /// </summary>
        [OperationContract]
        List<CoordinatorReportItem> CoordinatorWeeklyReport(int id, DateTime date);

        [OperationContract]
        List<FFSInvoicingReportItem> SILInvoicingReport(DateTime date, string invoiceId);

        /// <summary>
        /// This is the only report returning a single item instead of a list; author is a free
        /// string supplied by the caller.
        /// </summary>
        [OperationContract]
        QUAVAVANPerformanceMonitoringReportItem QUAVAVANPerformanceMonitoringReport(int serviceTypeId, DateTime minimum, DateTime maximum, string author);

        /// <summary>
        /// Unlike the other dated reports this takes only a minimum date, so the end of the window
        /// comes from the implementation.
        /// </summary>
        [OperationContract]
        List<QUAVAVANInvoicingReportItem> QUAVAVANInvoicingReport(DateTime minimum, string invoiceId);

        [OperationContract]
        List<EGLInvoicingReportItem> EGLInvoicingReport();
    }
}
