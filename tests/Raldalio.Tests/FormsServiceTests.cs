using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Forms;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class FormsServiceTests
    {
        private readonly FormsService forms = new FormsService();
        private readonly AsyncFormsService async = new AsyncFormsService();
        private static readonly FormPermissions Own = new FormPermissions(), All = new FormPermissions { ViewAllForms = true };

        public FormsServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        /// <summary>
        /// A coordinator, a staff member and a client who both have the coordinator as parent, and an unrelated staff member.
        /// </summary>
        internal static (int Coordinator, int Staff, int Client, int Other) People(string tag)
        {
            using (var db = TestDatabase.Create())
            {
                UserEntity User(string name, RoleType type, UserEntity parent) => db.Users.Add(new UserEntity
                {
                    UserId = tag + name.Substring(0, 2), FirstName = tag, LastName = name, Parent = parent,
                    Role = new RoleEntity { Value = name, RoleType = type, Rank = 1 }, EmploymentStartDate = new DateTime(2025, 1, 6)
                });
                var coordinator = User("Coordinator", RoleType.Coordinator, null);
                var staff = User("Staff", RoleType.Staff, coordinator);
                var client = User("Client", RoleType.Client, coordinator);
                var other = User("Other", RoleType.Staff, null);
                db.SaveChanges();
                return (coordinator.Id, staff.Id, client.Id, other.Id);
            }
        }

        private static bool Has<T>(IEnumerable<T> list, int id) where T : Forms => list.Any(p => p.Id == id);

        [Fact]
        public async Task IncidentFormsAreSavedListedAndFetched()
        {
            var p = People("FI");
            var id = forms.IncidentForm(new IncidentForm { UserId = p.Staff, ClientId = p.Client, FormType = FormType.Incident, DescribeTheIncident = "Slipped" }, p.Staff);
            Assert.True(id > 0);
            // An update returns the form's id too, not a row count.
            Assert.Equal(id, forms.IncidentForm(new IncidentForm { Id = id, UserId = p.Staff, ClientId = p.Client, DescribeTheIncident = "Slipped, updated" }, p.Coordinator));
            Assert.Equal("Slipped, updated", forms.GetIncidentFormById(id).DescribeTheIncident);
            Assert.True(Has(forms.GetIncidentFormsByUser(p.Coordinator), id));
            Assert.False(Has(forms.GetIncidentFormsByPermissions(p.Other, Own), id));
            Assert.True(Has(forms.GetIncidentFormsByPermissions(p.Other, All), id));
            Assert.True(Has(forms.GetAllIncidentForms(), id));

            var asyncId = await async.UpdateIncidentFormAsync(new IncidentForm { UserId = p.Staff, ClientId = p.Client, DescribeTheIncident = "Async" }, p.Staff);
            Assert.Equal(p.Client, (await async.GetIncidentFormByIdAsync(asyncId)).ClientId);
            Assert.Equal(new[] { id, asyncId }, (await async.GetIncidentFormsByPermissionsAsync(p.Coordinator, Own)).Select(f => f.Id).OrderBy(f => f));
        }

        [Fact]
        public async Task LeaveFormsRunToTheEndOfTheirLastDayAndLinkTheirAppointments()
        {
            var p = People("FL");
            int typeId, appointmentId;
            using (var db = TestDatabase.Create())
            {
                var type = db.AppointmentTypes.Add(new AppointmentTypeEntity { Value = "Leave FL", AppointmentColor = new AppointmentColorEntity { Name = "FL" }, PayrollCode = new PayrollCodeEntity { Name = "FL" } });
                var appointment = db.Appointments.Add(new AppointmentEntity { ClientId = p.Client, StaffId = p.Staff, AppointmentType = type, Start = new DateTime(2026, 4, 1, 9, 0, 0), End = new DateTime(2026, 4, 1, 10, 0, 0), OriginalOccurenceStart = DateTime.MinValue, OriginalOccerenceEnd = DateTime.MinValue });
                db.SaveChanges();
                typeId = type.Id;
                appointmentId = appointment.Id;
            }
            var form = new LeaveForm { UserId = p.Staff, LeaveTypeId = typeId, StartDate = new DateTime(2026, 4, 1), EndDate = new DateTime(2026, 4, 2) };
            form.Appointments.Add(new Appointment { Id = appointmentId });
            var id = forms.LeaveForm(form, p.Staff);

            var saved = forms.GetLeaveFormById(id);
            Assert.Equal(new DateTime(2026, 4, 2, 23, 59, 59), saved.EndDate);
            Assert.Equal("Leave FL", saved.LeaveType.Value);
            using (var db = TestDatabase.Create())
                Assert.Equal(appointmentId, db.Forms.Where(f => f.Id == id).SelectMany(f => f.Appointments).Single().Id);
            Assert.True(Has(forms.GetLeaveFormsByUser(p.Staff), id));
            Assert.True(Has(forms.GetLeaveFormsByPermissions(p.Coordinator, Own), id));
            Assert.False(Has(forms.GetLeaveFormsByPermissions(p.Other, Own), id));
            Assert.True(Has(forms.GetAllLeaveForms(), id));

            saved.Note = "Longer";
            saved.EndDate = new DateTime(2026, 4, 3);
            Assert.Equal(id, await async.UpdateLeaveFormAsync(saved, p.Coordinator));
            Assert.Equal(new DateTime(2026, 4, 3, 23, 59, 59), (await async.GetLeaveFormByIdAsync(id)).EndDate);
            Assert.True(Has(await async.GetLeaveFormsByPermissionsAsync(p.Other, All), id));
        }

        [Fact]
        public async Task EmployeeAccidentAndHazardFormsAreSavedAndListed()
        {
            var p = People("FA");
            var accident = forms.UpdateEmployeeAccidentForm(new EmployeeAccidentForm { UserId = p.Staff, DescriptionOfAccident = "Cut hand" }, p.Staff);
            Assert.True(Has(forms.GetEmployeeAccidentFormsByUser(p.Staff), accident));
            Assert.True(Has(forms.GetAllEmployeeAccidentForms(), accident));
            Assert.False(Has(forms.GetEmployeeAccidentFormsByPermissions(p.Other, Own), accident));
            Assert.True(Has(forms.GetEmployeeAccidentFormsByPermissions(p.Other, All), accident));
            Assert.Equal(accident, await async.UpdateEmployeeAccidentFormAsync(new EmployeeAccidentForm { Id = accident, UserId = p.Staff, DescriptionOfAccident = "Cut hand on tin" }, p.Coordinator));
            Assert.Equal("Cut hand on tin", (await async.GetEmployeeAccidentFormByIdAsync(accident)).DescriptionOfAccident);
            Assert.True(Has(await async.GetEmployeeAccidentFormsByPermissionsAsync(p.Staff, Own), accident));

            var hazard = forms.UpdateHazardReportForm(new HazardReportForm { UserId = p.Staff, ClientId = p.Client, HazardNotes = "Loose step" }, p.Staff);
            Assert.True(Has(forms.GetAllHazardForms(), hazard));
            Assert.True(Has(forms.GetHazardReportFormsByPermissions(p.Coordinator, Own), hazard));
            Assert.False(Has(forms.GetHazardReportFormsByPermissions(p.Other, Own), hazard));
            Assert.True(Has(await async.GetHazardReportFormsByPermissionsAsync(p.Other, All), hazard));
        }

        [Fact]
        public async Task CancelFormsAndFormListsFollowTheirRules()
        {
            var p = People("FC");
            int Hazard(FormState state, FormType type) => forms.UpdateHazardReportForm(new HazardReportForm { UserId = p.Staff, FormState = state, FormType = type }, p.Staff);
            var pending = Hazard(FormState.Pending, FormType.HazardReport);
            var approved = Hazard(FormState.Approved, FormType.HazardReport);
            var draft = Hazard(FormState.Draft, FormType.HazardReport);
            var cancelType = Hazard(FormState.Pending, FormType.Cancel);
            var incident = forms.IncidentForm(new IncidentForm { UserId = p.Other, ClientId = p.Client, FormType = FormType.Incident }, p.Other);

            // Pending and approved forms of the coordinator's staff, and incidents about its clients; no drafts, no cancel forms.
            Assert.Equal(3, forms.GetPendingForms(p.Coordinator));
            Assert.Equal(draft, forms.GetUsersDraftFroms(p.Staff).Single().Id);
            Assert.Equal(new[] { pending, approved, draft, cancelType }, forms.GetAllSentForms(p.Staff).Select(f => f.Id).OrderBy(f => f));
            Assert.Equal(new[] { incident }, forms.GetAllFormsById(p.Coordinator).Select(f => f.Id));
            Assert.True(Has(forms.GetFormsByType(FormType.Cancel), cancelType));
            Assert.False(Has(forms.GetFormsByType(FormType.Cancel), pending));
            Assert.True(Has(forms.GetAllForms(), incident));
            // The caller's own forms come once each, even when the incidents seen with ViewAllForms include them.
            var seen = forms.GetFormsByPermissions(p.Other, All).Select(f => f.Id).ToList();
            Assert.Equal(seen.Distinct().Count(), seen.Count);
            Assert.Contains(incident, seen);

            var form = new HazardReportForm { Id = pending, UserId = p.Staff, CancelForm = new CancelForm { FormId = pending, Creator = "Staff", DateCreated = new DateTime(2026, 5, 2) } };
            forms.UpdateCancelForm(form, p.Staff);
            form.CancelForm.WhoApproved = "Coordinator";
            Assert.Equal(pending, await async.UpdateCancelFormAsync(form, p.Coordinator));
            using (var db = TestDatabase.Create())
            {
                Assert.Equal("Coordinator", db.CancelForms.Single(c => c.FormId == pending).WhoApproved);
                var audit = db.Audits.Include("AuditEdits").Where(a => a.ObjectId == pending && a.UserId == p.Coordinator).ToList().Last();
                Assert.Equal("Coordinator", audit.AuditEdits.Single(e => e.PropertyName == "WhoApproved").NewValue);
            }
        }

        [Fact]
        public void ClientReviewsAreDatedAndListedByUserTeamAndDate()
        {
            var p = People("FR");
            int goal;
            using (var db = TestDatabase.Create())
            {
                var entity = db.Goals.Add(new GoalEntity { UserId = p.Client, Value = "Walk to the shop", DateCreated = DateTime.Now, DateCompleted = DateTime.MinValue, CompleteByDate = DateTime.MinValue, DateStarted = DateTime.MinValue });
                db.SaveChanges();
                goal = entity.Id;
            }
            var id = forms.ClientReview(new ClientReviewForm { UserId = p.Staff, ClientId = p.Client, GoalId = goal, StepsToward = "Walked" }, p.Staff);
            var review = forms.GetClientReviewForm(id);
            Assert.Equal("Walk to the shop", review.Goal);
            Assert.Equal(DateTime.Today, review.DateCreated.Date);
            Assert.True(Has(forms.GetClientReviewFormsInDateRange(DateTime.Today, DateTime.Today.AddDays(1)), id));
            Assert.False(Has(forms.GetClientReviewFormsInDateRange(DateTime.Today.AddDays(-9), DateTime.Today.AddDays(-1)), id));
            Assert.True(Has(forms.GetClientReviewFormsByUser(p.Client), id));
            Assert.True(Has(forms.GetClientReviewFormsByTeam(p.Coordinator), id));
            Assert.False(Has(forms.GetClientReviewFormsByTeam(p.Other), id));
            Assert.True(Has(forms.GetAllClientReviewForms(), id));
        }

        [Fact]
        public async Task ExpensesGoFromPendingToApprovedToPaid()
        {
            var p = People("FE");
            var expense = new Expense { UserId = p.Staff, Amount = 42.5f, Status = ExpenseStatus.Pending, DateCreated = new DateTime(2026, 6, 3) };
            expense.Id = forms.UpdateExpense(expense, p.Staff);
            Assert.Equal(1, forms.GetPendingExpenses(p.Coordinator));
            Assert.Contains(forms.GetExpensesByExpenseStatus(ExpenseStatus.Pending), e => e.Id == expense.Id);
            Assert.DoesNotContain(forms.GetPayrollExpenses(new DateTime(2026, 6, 1), new DateTime(2026, 7, 1)), e => e.Id == expense.Id);

            expense.Status = ExpenseStatus.Approved;
            forms.UpdateExpense(expense, p.Coordinator);
            Assert.Equal(0, forms.GetPendingExpenses(p.Coordinator));
            // Approved and created in the period, or approved and still unpaid from before it.
            Assert.Contains(forms.GetPayrollExpenses(new DateTime(2026, 6, 1), new DateTime(2026, 7, 1)), e => e.Id == expense.Id);
            Assert.Contains(forms.GetPayrollExpenses(new DateTime(2026, 8, 1), new DateTime(2026, 9, 1)), e => e.Id == expense.Id);

            forms.PayExpenses(new DateTime(2026, 6, 3));
            Assert.Equal(ExpenseStatus.Approved, forms.GetExpensesByUserId(p.Staff).Single().Status);
            forms.PayExpenses(new DateTime(2026, 6, 4));
            var paid = await async.GetExpenseFormByIdAsync(expense.Id);
            Assert.Equal(ExpenseStatus.Paid, paid.Status);
            Assert.Equal(DateTime.Today, paid.DatePaid.Date);
            Assert.DoesNotContain(forms.GetPayrollExpenses(new DateTime(2026, 8, 1), new DateTime(2026, 9, 1)), e => e.Id == expense.Id);
            Assert.Contains(forms.GetAllExpenses(), e => e.Id == expense.Id);
            Assert.Contains(await async.GetAllExpensesAsync(), e => e.Id == expense.Id);
        }
    }
}
