/*
 * Declares the synchronous WCF contract for staff forms: expenses, incident, hazard report,
 * employee accident, leave and client review forms, plus generic Forms lists. Reads come in four
 * shapes: all forms of a kind, forms by user id, forms filtered by an id paired with a
 * FormPermissions value, and single forms by id. Form saves take the form and an auditUserId, and
 * all but UpdateCancelForm return an int. Sessions are allowed but not required.
 */
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Forms;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Raldalio.WCF.Contracts
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IFormsContract
    {
        /// <summary>
        /// This takes only an upper date bound, unlike GetPayrollExpenses below, which takes both a
        /// min and a max.
        /// </summary>
        [OperationContract]
        void PayExpenses(DateTime max);
        [OperationContract]
        List<Expense> GetPayrollExpenses(DateTime min, DateTime max);
        /// <summary>
        /// GetPendingExpenses and GetPendingForms return a single int for one user rather than a
        /// list.
        /// </summary>
        [OperationContract]
        int GetPendingExpenses(int UserId);
        [OperationContract]
        int GetPendingForms(int userId);
        [OperationContract]
        List<IncidentForm> GetAllIncidentForms();
        [OperationContract]
        List<HazardReportForm> GetAllHazardForms();
        [OperationContract]
        int UpdateExpense(Expense form, int auditUserId);
        [OperationContract]
        List<Expense> GetAllExpenses();
        [OperationContract]
        List<Expense> GetExpensesByExpenseStatus(ExpenseStatus status);
        [OperationContract]
        List<Expense> GetExpensesByUserId(int userId);
        [OperationContract]
        int UpdateEmployeeAccidentForm(EmployeeAccidentForm form, int auditUserId);
        [OperationContract]
        List<Forms> GetUsersDraftFroms(int Userid);
        [OperationContract]
        int UpdateHazardReportForm(HazardReportForm form, int auditUserId);
        [OperationContract]
        List<EmployeeAccidentForm> GetAllEmployeeAccidentForms();
        /// <summary>
        /// The permission-filtered reads all pair an id with a FormPermissions value, and the same
        /// pattern is repeated for every form kind.
        /// </summary>
        [OperationContract]
        List<EmployeeAccidentForm> GetEmployeeAccidentFormsByPermissions(int id, FormPermissions permissions);
        [OperationContract]
        List<HazardReportForm> GetHazardReportFormsByPermissions(int id, FormPermissions permissions);
        [OperationContract]
        List<Forms> GetFormsByType(FormType type);
        /// <summary>
        /// IncidentForm, LeaveForm and ClientReview are named after the form they save. Each takes
        /// the form and an auditUserId and returns an int.
        /// </summary>
        [OperationContract]
        int IncidentForm(IncidentForm form, int auditUserId);
        [OperationContract]
        int LeaveForm(LeaveForm form, int auditUserId);
        /// <summary>
        /// This is the only form write that returns void, so the caller gets no id back.
        /// </summary>
        [OperationContract]
        void UpdateCancelForm(Forms form, int auditUserId);
        [OperationContract]
        int ClientReview(ClientReviewForm form, int auditUserId);
        [OperationContract]
        List<Forms> GetAllForms();
        [OperationContract]
        List<Forms> GetAllFormsById(int id);
        [OperationContract]
        List<Forms> GetFormsByPermissions(int id, FormPermissions permissions);
        [OperationContract]
        List<IncidentForm> GetIncidentFormsByUser(int id);
        [OperationContract]
        List<EmployeeAccidentForm> GetEmployeeAccidentFormsByUser(int id);
        [OperationContract]
        List<IncidentForm> GetIncidentFormsByPermissions(int id, FormPermissions permissions);
        [OperationContract]
        IncidentForm GetIncidentFormById(int id);
        [OperationContract]
        List<LeaveForm> GetLeaveFormsByUser(int Id);
        [OperationContract]
        List<LeaveForm> GetAllLeaveForms();
        [OperationContract]
        List<LeaveForm> GetLeaveFormsByPermissions(int id, FormPermissions permissions);
        [OperationContract]
        List<ClientReviewForm> GetAllClientReviewForms();
        /// <summary>
        /// This is the one form query bounded by a date range rather than by an id or permissions.
        /// </summary>
        [OperationContract]
        List<ClientReviewForm> GetClientReviewFormsInDateRange(DateTime Start, DateTime End);
        [OperationContract]
        List<ClientReviewForm> GetClientReviewFormsByUser(int id);
        [OperationContract]
        List<ClientReviewForm> GetClientReviewFormsByTeam(int coordinatorId);
        [OperationContract]
        ClientReviewForm GetClientReviewForm(int id);
        [OperationContract]
        LeaveForm GetLeaveFormById(int id);
        [OperationContract]
        List<Forms> GetAllSentForms(int id);
    }
}
