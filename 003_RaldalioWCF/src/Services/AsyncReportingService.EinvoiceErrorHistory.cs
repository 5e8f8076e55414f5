/*
 * Fetches e-invoice error history rows through a database stored procedure and returns them as
 * InvoiceReport objects. All rows are read in one call, mapped field by field into an anonymous
 * shape, then copied into InvoiceReport with Summary left at its default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity.Items;
using Raldalio.Entity.Shared;
using Raldalio.Utilities;
using Raldalio.Shared.Enums.Invoicing;
using Raldalio.Shared.Enums.User;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Raldalio.WCF.Services
{
  public partial class AsyncReportingService : Contracts.IAsyncReportingContract
  {
    public async Task<List<InvoiceReport>> GetEinvoiceErrorHistoryAsync(HistoryType type)
    {
      // The context is disposed when this block ends, but both projections are materialised with
      // ToList before that happens, so nothing reads from it afterwards.
      using (var db = new RaldalioDevDB())
      {
        // The procedure is called with the fixed argument 1, and ToListAsync loads every row
        // before any in-memory mapping starts.
        var reportHistories = (await db.Database.SqlQuery<eInvoiceErrorHistoryInfo>("CALL p_elndev_get_report_history(1)").ToListAsync())
          .Select(n => new
          {
            ID = n.invoice_report_id,
            AccountNumber = n.account_number,
            CreateDate = n.created_on,
            ReportType = n.report_type,
            Ukey = n.statement_ukey,
            StatementDate = n.statement_date,
            DueDate = n.due_date,
            AmountDue = n.amount_due,
            NewCharges = n.new_charges,
            ReportPath = n.report_path,
            ReceivedOn = n.received_on,
            StampOn = n.stamped_on,
            ErrorInfo = n.error,
            Summary = default(InvoiceReportInfoSummary)
          }).ToList();

        // Each field is copied one-to-one, giving one InvoiceReport per returned row, in the order
        // the procedure returned them.
        return reportHistories.Select(n => new InvoiceReport
        {
          ID = n.ID,
          AccountNumber = n.AccountNumber,
          CreateDate = n.CreateDate,
          ReportType = n.ReportType,
          Ukey = n.Ukey,
          StatementDate = n.StatementDate,
          DueDate = n.DueDate,
          AmountDue = n.AmountDue,
          NewCharges = n.NewCharges,
          ReportPath = n.ReportPath,
          ReceivedOn = n.ReceivedOn,
          StampOn = n.StampOn,
          ErrorInfo = n.ErrorInfo,
          Summary = n.Summary
        }).ToList();
      }
    }
  }
}
