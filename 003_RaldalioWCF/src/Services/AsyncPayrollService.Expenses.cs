/*
 * Serves the expense and appointment side of payroll: it picks a payroll code for an appointment,
 * reads approved or paid expenses for a date window, marks approved expenses as paid, lists
 * payroll codes and locks appointments with an audit entry for each one.
 * FinalizePaysauceExpensesAsync chains the read and the pay step, and PayExpensesAsync rechecks
 * the Approved status, so already-paid rows are left as they are. Each public method opens and
 * disposes its own context from DbContextFactory.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Shared.Enums.User;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using Z.EntityFramework.Plus;
using ServiceLine = Raldalio.Entity.Items.ServiceLine;

namespace Raldalio.WCF.Services
{
    public partial class AsyncPayrollService : IAsyncPayrollContract
    {
        private PayrollCode GetPayrollCode(Appointment appointment)
        {
            // Service-line appointments take their code from the service type when Missing holds
            // for the Cancelled and HolidayBreak flags; all other appointments use the appointment
            // type's code.
            if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.ServiceLine) &&
                appointment.AppointmentType.Type.Missing(SubAppointmentType.Cancelled | SubAppointmentType.HolidayBreak))
            {
                return appointment.ServiceLine?.ServiceType?.PayrollCode ?? new PayrollCode();
            }

            return appointment.AppointmentType.PayrollCode ?? new PayrollCode();
        }
        
        public async Task<List<Expense>> GetPayrollExpensesAsync(DateTime min, DateTime max)
        {
            using var context = DbContextFactory.Create();
            // Two groups are kept: approved or paid expenses created in [min, max), and approved
            // expenses created on or before min. With a window from 1 March to 1 April, a Paid
            // expense from 15 February is left out, but an Approved one from that date is
            // included. The projection loads only the user's id and names.
            return await context.Expenses
                .Where(p => (
                    (p.DateCreated >= min && p.DateCreated < max && (p.Status == ExpenseStatus.Approved ||
                                                                     p.Status == ExpenseStatus.Paid)) ||
                    (p.DateCreated <= min && p.Status == ExpenseStatus.Approved)))
                .Select(p => new Expense
                {
                    Id = p.Id,
                    Date = p.Date,
                    DateCreated = p.DateCreated,
                    ApprovedAmount = p.ApprovedAmount,
                    Status = p.Status,
                    User = new User
                    {
                        UserId = p.User.UserId,
                        FirstName = p.User.FirstName,
                        LastName = p.User.LastName
                    }
                })
                .ToListAsync();
        }

        public async Task PayExpensesAsync(List<int> expenseIds)
        {
            using var context = DbContextFactory.Create();
            // All expenses paid in one call share this single timestamp.
            var date = DateTime.Now;

            var expenses = await context.Expenses
                .Where(e => expenseIds.Contains(e.Id) && e.Status == ExpenseStatus.Approved)
                .ToListAsync();

            foreach (var expense in expenses)
            {
                expense.Status = ExpenseStatus.Paid;
                expense.DatePaid = date;
            }

            // One save commits every status change together.
            await context.SaveChangesAsync();
        }

        public async Task<List<PayrollCode>> GetPayrollCodesAsync()
        {
            using var context = DbContextFactory.Create();

            return await context.PayrollCodes
                .Select(p => new PayrollCode
                {
                    Id = p.Id,
                    Name = p.Name,
                    SalaryName = p.SalaryName,
                    Type = p.Type,
                    CellPhoneAllowance = p.CellPhoneAllowance,
                    Mileage = p.Mileage
                })
                .ToListAsync();
        }

        public async Task FinalizePaysauceExpensesAsync(DateTime maximumDate)
        {
            // With DateTime.MinValue as the lower bound, the query returns every approved or paid
            // expense created before maximumDate. PayExpensesAsync then keeps only the approved
            // ones.
            var payrollExpenses = await GetPayrollExpensesAsync(DateTime.MinValue, maximumDate);
            var expenseIds = payrollExpenses.Select(e => e.Id).ToList();

            // A second context is not opened when there is nothing to pay.
            if (expenseIds.Count > 0)
            {
                await PayExpensesAsync(expenseIds);
            }
        }
        
        public async Task BulkLockAppointmentsByIdAsync(List<int> appointmentIds, int auditUserId)
        {
            // A null or empty list returns without touching the database.
            if (appointmentIds == null || appointmentIds.Count == 0)
                return;

            using (var context = DbContextFactory.Create())
            {
                var appointments = await context.Appointments
                    .Include(a => a.AppointmentType)
                    .Where(a => appointmentIds.Contains(a.Id))
                    .ToListAsync();

                foreach (var a in appointments)
                {
                    // The clone keeps the state from before the change, so the audit call gets
                    // both the old and the locked versions through the same context.
                    var old = a.Clone();
                    a.Status = AppointmentStatus.Locked;
                    await AuditTrail.AuditAsync(context, auditUserId, a.StaffId, a.ClientId, a.Id, AuditObject.Appointment, AuditType.Edit, old, a);
                }
                
                await context.SaveChangesAsync();
            }
        }
    }
}
