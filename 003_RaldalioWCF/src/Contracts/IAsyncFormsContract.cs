/*
 * Declares a WCF contract for saving and reading staff forms asynchronously. It covers reviews,
 * expenses, incident, hazard, accident, leave and cancel forms, service claims, and whole-list
 * reads of several other form types. Saves that handle attachments take the form together with a
 * list of new uploads and a list of documents to delete, so a form and its attachment changes
 * arrive in one message. Reads work by id, by a user id with a FormPermissions value, or without
 * any filter.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Forms;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Raldalio.WCF.Contracts
{
    [ServiceContract]
    public interface IAsyncFormsContract
    {
        /// <summary>
        /// Uploaded documents travel inside the request, so the binding's message size limit bounds
        /// the total size of the attachments sent in one save.
        /// </summary>
        [OperationContract]
        Task<int> UpdateStaffReviewAsync(StaffReview review, List<UploadDocument> newDocuments, List<StaffReviewDocument> deletedDocuments, int auditUserId);

        [OperationContract]
        Task<int> UpdateExpenseFormAsync(Expense expense, List<UploadDocument> newDocuments, List<ExpenseDocument> deletedDocuments, int auditUserId);

        [OperationContract]
        Task<int> UpdateIncidentFormAsync(IncidentForm form, int auditUserId);

        /// <summary>
        /// Unlike the other saves, this one returns a FormUpdateResult rather than an int, so
        /// callers read the outcome from that type.
        /// </summary>
        [OperationContract]
        Task<FormUpdateResult> UpdateHazardReportFormAsync(HazardReportForm form, List<UploadDocument> newDocuments, List<HazardDocument> deletedDocuments, int auditUserId);

        [OperationContract]
        Task<int> UpdateEmployeeAccidentFormAsync(EmployeeAccidentForm form, int auditUserId);

        [OperationContract]
        Task<int> UpdateLeaveFormAsync(LeaveForm form, int auditUserId);

        [OperationContract]
        Task<int> UpdateCancelFormAsync(Forms form, int auditUserId);

        /// <summary>
        /// FormPermissions is an enum sent by member name. Any member added to it must be known to
        /// the service before a client sends it, or the request fails to deserialize.
        /// </summary>
        [OperationContract]
        Task<List<IncidentForm>> GetIncidentFormsByPermissionsAsync(int id, FormPermissions permissions);

        [OperationContract]
        Task<List<LeaveForm>> GetLeaveFormsByPermissionsAsync(int id, FormPermissions permissions);

        [OperationContract]
        Task<List<EmployeeAccidentForm>> GetEmployeeAccidentFormsByPermissionsAsync(int id, FormPermissions permissions);

        [OperationContract]
        Task<List<HazardReportForm>> GetHazardReportFormsByPermissionsAsync(int id, FormPermissions permissions);

        [OperationContract]
        Task<List<Expense>> GetAllExpensesAsync();

        [OperationContract]
        Task<Expense> GetExpenseFormByIdAsync(int id);

        [OperationContract]
        Task<LeaveForm> GetLeaveFormByIdAsync(int id);

        [OperationContract]
        Task<EmployeeAccidentForm> GetEmployeeAccidentFormByIdAsync(int id);

        [OperationContract]
        Task<HazardReportForm> GetHazardReportFormByIdAsync(int id);

        [OperationContract]
        Task<IncidentForm> GetIncidentFormByIdAsync(int id);

        /// <summary>
        /// Like the other arguments, the StringBuilder must be serializable for WCF to build the
        /// request. This signature adds it alongside the usual document lists and audit user id.
        /// </summary>
        [OperationContract]
        Task<int> UpdateServiceClaimWithDocumentsAsync(ServiceClaim claim, List<UploadDocument> newDocuments, List<ServiceClaimDocument> deletedDocuments, int auditUserId, System.Text.StringBuilder log);

        [OperationContract]
        Task<List<SupportWorkerNominationForm>> GetAllSupportWorkerNominationFormsAsync();

        [OperationContract]
        Task<List<ChangeOfDetailsForm>> GetAllChangeOfDetailsFormsAsync();

        [OperationContract]
        Task<List<InductionInfoForm>> GetAllInductionInfoFormsAsync();

        [OperationContract]
        Task<List<HopCardRequestForm>> GetAllHopCardRequestFormsAsync();

        [OperationContract]
        Task<List<BasicSkillsQuizForm>> GetAllBasicSkillsQuizFormsAsync();

        [OperationContract]
        Task<List<ExitInterviewForm>> GetAllExitInterviewFormsAsync();
    }
}
