using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Text;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.General;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// AsyncFormsService serves the forms as tasks: the form operations of FormsService, and the updates that carry
    /// documents, whose files and rows are stored and deleted through GenericFormsService
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, IncludeExceptionDetailInFaults = true)]
    public class AsyncFormsService : GenericFormsService<HazardReportForm, HazardReportFormEntity>, IAsyncFormsContract
    {
        private readonly FormsService forms = new FormsService();

        #region Form updates
        public Task<int> UpdateIncidentFormAsync(IncidentForm form, int auditUserId) =>
            Task.Run(() => forms.IncidentForm(form, auditUserId));

        public Task<int> UpdateEmployeeAccidentFormAsync(EmployeeAccidentForm form, int auditUserId) =>
            Task.Run(() => forms.UpdateEmployeeAccidentForm(form, auditUserId));

        public Task<int> UpdateLeaveFormAsync(LeaveForm form, int auditUserId) =>
            Task.Run(() => forms.LeaveForm(form, auditUserId));

        /// <summary>
        /// Saves the cancel form of the form and returns the form's id
        /// </summary>
        public Task<int> UpdateCancelFormAsync(Forms form, int auditUserId) =>
            Task.Run(() =>
            {
                forms.UpdateCancelForm(form, auditUserId);
                return form.Id;
            });

        /// <summary>
        /// Saves the hazard report form, then stores its new documents and deletes the deleted ones
        /// </summary>
        public Task<FormUpdateResult> UpdateHazardReportFormAsync(HazardReportForm form, List<UploadDocument> newDocuments, List<HazardDocument> deletedDocuments, int auditUserId) =>
            UpdateFormWithDocumentsAsync<HazardDocument, HazardDocumentEntity>(form, newDocuments, deletedDocuments, auditUserId,
                (p, context) => Task.Run(() => forms.UpdateHazardReportForm(p, auditUserId, context)),
                (document, fileData, context) => AddDocumentAsync(Mapper.MapToDto(document), fileData, form.FullName, auditUserId, context),
                (document, context) => DeleteDocumentAsync(document, context),
                (document, formId) => document.HazardReportId = formId);
        #endregion

        #region Updates with documents
        /// <summary>
        /// Saves the expense, then stores its new documents and deletes the deleted ones; returns the expense's id
        /// </summary>
        public async Task<int> UpdateExpenseFormAsync(Expense expense, List<UploadDocument> newDocuments, List<ExpenseDocument> deletedDocuments, int auditUserId)
        {
            int id = await Task.Run(() => forms.UpdateExpense(expense, auditUserId));
            await UpdateDocumentsAsync(newDocuments, deletedDocuments, () => new ExpenseDocument { ExpenseId = id }, expense.User?.FullName, auditUserId);
            return id;
        }

        /// <summary>
        /// Saves the staff review, then stores its new documents and deletes the deleted ones; returns the review's id
        /// </summary>
        public async Task<int> UpdateStaffReviewAsync(StaffReview review, List<UploadDocument> newDocuments, List<StaffReviewDocument> deletedDocuments, int auditUserId)
        {
            int id = await new AsyncUserService().SaveStaffReviewAsync(review);
            await UpdateDocumentsAsync(newDocuments, deletedDocuments, () => new StaffReviewDocument { StaffReviewId = id }, review.FullName, auditUserId);
            return id;
        }

        /// <summary>
        /// Saves the service claim, then stores its new documents and deletes the deleted ones; returns the claim's id
        /// </summary>
        public async Task<int> UpdateServiceClaimWithDocumentsAsync(ServiceClaim claim, List<UploadDocument> newDocuments, List<ServiceClaimDocument> deletedDocuments, int auditUserId, StringBuilder log)
        {
            int id = await Task.Run(() => new FundingService().UpdateServiceClaim(claim, auditUserId));
            await UpdateDocumentsAsync(newDocuments, deletedDocuments, () => new ServiceClaimDocument { ServiceClaimId = id }, claim.ClientName, auditUserId);
            return id;
        }

        /// <summary>
        /// Stores each new upload that has data as a document made by newDocument, and deletes the files and rows of the deleted documents
        /// </summary>
        private async Task UpdateDocumentsAsync<TDocument>(List<UploadDocument> newDocuments, List<TDocument> deletedDocuments, Func<TDocument> newDocument, string userName, int auditUserId)
            where TDocument : Document
        {
            using (var context = DbContextFactory.Create())
            {
                foreach (var upload in (newDocuments ?? new List<UploadDocument>()).Where(p => p?.FileData != null && p.FileData.Length > 0 && p.Id == 0))
                {
                    var document = newDocument();
                    document.FileName = upload.FileName;
                    document.FileType = FileType.File;
                    document.FileCategory = upload.Category;
                    document.Date = DateTime.Now;
                    await AddDocumentAsync(document, upload.FileData, userName, auditUserId, context);
                }
                foreach (var document in deletedDocuments ?? new List<TDocument>())
                {
                    await DeleteDocumentAsync(document, context);
                }
            }
        }
        #endregion

        #region Form lists
        public Task<List<IncidentForm>> GetIncidentFormsByPermissionsAsync(int id, FormPermissions permissions) =>
            Task.Run(() => forms.GetIncidentFormsByPermissions(id, permissions));

        public Task<List<LeaveForm>> GetLeaveFormsByPermissionsAsync(int id, FormPermissions permissions) =>
            Task.Run(() => forms.GetLeaveFormsByPermissions(id, permissions));

        public Task<List<EmployeeAccidentForm>> GetEmployeeAccidentFormsByPermissionsAsync(int id, FormPermissions permissions) =>
            Task.Run(() => forms.GetEmployeeAccidentFormsByPermissions(id, permissions));

        public Task<List<HazardReportForm>> GetHazardReportFormsByPermissionsAsync(int id, FormPermissions permissions) =>
            Task.Run(() => forms.GetHazardReportFormsByPermissions(id, permissions));

        public Task<List<Expense>> GetAllExpensesAsync() =>
            Task.Run(() => forms.GetAllExpenses());

        public Task<List<SupportWorkerNominationForm>> GetAllSupportWorkerNominationFormsAsync() =>
            GetAllFormsAsync(context => context.SupportWorkerNominationForms, Mapper.MapSupportWorkerNominationForm);

        public Task<List<ChangeOfDetailsForm>> GetAllChangeOfDetailsFormsAsync() =>
            GetAllFormsAsync(context => context.ChangeOfDetailsForms, Mapper.MapChangeOfDetailsForm);

        public Task<List<InductionInfoForm>> GetAllInductionInfoFormsAsync() =>
            GetAllFormsAsync(context => context.InductionInfoForms, Mapper.MapInductionInfoForm);

        public Task<List<HopCardRequestForm>> GetAllHopCardRequestFormsAsync() =>
            GetAllFormsAsync(context => context.HopCardRequestForms, Mapper.MapHopCardRequestForm);

        public Task<List<BasicSkillsQuizForm>> GetAllBasicSkillsQuizFormsAsync() =>
            GetAllFormsAsync(context => context.BasicSkillsQuizForms, Mapper.MapBasicSkillsQuizForm);

        public Task<List<ExitInterviewForm>> GetAllExitInterviewFormsAsync() =>
            GetAllFormsAsync(context => context.ExitInterviewForms, Mapper.MapExitInterviewForm);

        /// <summary>
        /// Gets all the forms of one kind with their user, the user's parent and the client, mapped by map
        /// </summary>
        private static async Task<List<TForm>> GetAllFormsAsync<TEntity, TForm>(Func<RaldalioDevDB, IQueryable<TEntity>> set, Func<TEntity, TForm> map)
            where TEntity : FormsEntity
        {
            using (var context = DbContextFactory.Create())
            {
                return (await set(context).Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).ToListAsync())
                    .Select(map).ToList();
            }
        }
        #endregion

        #region Fetch one
        public Task<LeaveForm> GetLeaveFormByIdAsync(int id) =>
            Task.Run(() => forms.GetLeaveFormById(id));

        public Task<IncidentForm> GetIncidentFormByIdAsync(int id) =>
            Task.Run(() => forms.GetIncidentFormById(id));

        public async Task<Expense> GetExpenseFormByIdAsync(int id)
        {
            using (var context = DbContextFactory.Create())
            {
                return Mapper.MapExpense(await context.Expenses.Include(p => p.Documents).Include(p => p.User).Include(p => p.User.Parent)
                    .SingleOrDefaultAsync(p => p.Id == id));
            }
        }

        public async Task<EmployeeAccidentForm> GetEmployeeAccidentFormByIdAsync(int id)
        {
            using (var context = DbContextFactory.Create())
            {
                return Mapper.MapEmployeeAccidentForm(await context.Forms.OfType<EmployeeAccidentFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                    .SingleOrDefaultAsync(p => p.Id == id));
            }
        }

        public async Task<HazardReportForm> GetHazardReportFormByIdAsync(int id)
        {
            using (var context = DbContextFactory.Create())
            {
                return Mapper.MapHazardReportForm(await context.Forms.OfType<HazardReportFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).Include(p => p.Documents)
                    .SingleOrDefaultAsync(p => p.Id == id));
            }
        }
        #endregion
    }
}
