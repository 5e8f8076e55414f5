using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Data.SqlClient;
using System.Web.Hosting;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.WCF.Contracts;
using Raldalio.WCF.Extensions;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.Administration;


namespace Raldalio.WCF.Services
{
    /// <summary>
    //FormsService provide a service for performing CRUD operations for FormsEntity between a DbContext and Forms
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, IncludeExceptionDetailInFaults = true)]
    public class FormsService : IFormsContract
    {
        /// <summary>
        /// Gets and returns the number of forms that need to be approved by the user. Forms not canceled and for the parent coordinator of this user
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetPendingForms(int userId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                var LeaveForms = context.Forms.OfType<LeaveFormEntity>().Include(p=>p.User)
                    .Where(p => p.User.ParentId == userId && (p.FormState == FormState.Pending || p.FormState == FormState.Approved) && p.FormType != FormType.Cancel).ToList();
                var HazardForms = context.Forms.OfType<HazardReportFormEntity>().Include(p => p.User)
                    .Where(p => p.User.ParentId == userId && (p.FormState == FormState.Pending || p.FormState == FormState.Approved) && p.FormType != FormType.Cancel).ToList();
                var IncidentForms = context.Forms.OfType<IncidentFormEntity>().Include(p => p.Client)
                    .Where(p => p.Client.ParentId == userId && (p.FormState == FormState.Pending || p.FormState == FormState.Approved) && p.FormType != FormType.Cancel).ToList();
                var EmployeeAccidentForms = context.Forms.OfType<EmployeeAccidentFormEntity>().Include(p => p.User)
                    .Where(p => p.User.ParentId == userId && (p.FormState == FormState.Pending || p.FormState == FormState.Approved) && p.FormType != FormType.Cancel).ToList();
                return LeaveForms.Count() + HazardForms.Count() + IncidentForms.Count() + EmployeeAccidentForms.Count();
            }
        }
        /// <summary>
        /// Gets and returns the number of expenses that need to be approved by the user. Expenses not canceled and for the parent coordinator of this user
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetPendingExpenses(int userId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Expenses.Include(p=>p.User)
                    .Where(p => p.User.ParentId == userId && p.Status == ExpenseStatus.Pending).ToList().Count();
            }
        }

        /// <summary>
        /// Gets and returns a list of Forms that have are in the FormState.Draft and have been made by the user
        /// </summary>
        /// <param name="Userid"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.Forms> GetUsersDraftFroms(int Userid)
        {
            List<Raldalio.Entity.Items.Forms> forms = new List<Raldalio.Entity.Items.Forms>();

            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                IncidentForm incidentforms = null;
                incidentforms=Mapper.MapIncidentForm( context.Forms.Include(p=>p.Client).Include(p=>p.Client.Parent).Include(p=>p.User).OfType<IncidentFormEntity>().FirstOrDefault(p => p.UserId == Userid && p.FormState == FormState.Draft));
                if(incidentforms !=null)
                forms.Add(incidentforms);

                LeaveForm MedicLF = null;
                MedicLF = Mapper.MapLeaveForm(context.Forms.Include(p => p.Client).Include(p => p.Client.Parent).Include(p => p.User).OfType<Raldalio.Entity.Entity.LeaveFormEntity>().FirstOrDefault(p => p.UserId == Userid && p.FormState == FormState.Draft));
                if (MedicLF != null)
                    forms.Add(MedicLF);

                HazardReportForm hazardformform = null;
                hazardformform = Mapper.MapHazardReportForm(context.Forms.Include(p => p.Client).Include(p => p.Client.Parent).Include(p=>p.User)
                    .Include(p => (p as HazardReportFormEntity).Documents).OfType<Raldalio.Entity.Entity.HazardReportFormEntity>().FirstOrDefault(p => p.UserId == Userid && p.FormState == FormState.Draft));
                if(hazardformform !=null)
                forms.Add(hazardformform);

                EmployeeAccidentForm employeeAccidentform = null;
                employeeAccidentform = Mapper.MapEmployeeAccidentForm(context.Forms.Include(p => p.Client).Include(p => p.Client.Parent).Include(p=>p.User).OfType<Raldalio.Entity.Entity.EmployeeAccidentFormEntity>().FirstOrDefault(p => p.UserId == Userid && p.FormState == FormState.Draft));
                if(employeeAccidentform !=null)
                forms.Add(employeeAccidentform);

                return forms;
            }
        }
        /// <summary>
        /// Takes a IncidentForm that has been created by a user, saves it to DB and return it's id
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public int IncidentForm(Raldalio.Entity.Items.IncidentForm form, int auditUserId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                try{
                    context.Configuration.AutoDetectChangesEnabled = false;

                    var entity = Mapper.MapIncidentForm(form);

                    if (form.Id == 0)
                    {
                        entity.DateCreated = DateTime.Now;
                        context.Forms.Add(entity);
                        context.SaveChanges();
                        AuditTrail.Audit(context,
                            auditUserId,
                            entity.UserId,
                            entity?.ClientId,
                            entity?.Id,
                            AuditObject.Case,
                            AuditType.Create
                        );
                    }
                    else
                    {
                        context.Entry(entity).State = EntityState.Modified;
                        context.SaveChanges();
                        AuditTrail.Audit(context,
                            auditUserId,
                            entity.UserId,
                            entity?.ClientId,
                            entity?.Id,
                            AuditObject.Case,
                            AuditType.Update
                        );
                    }
                    return entity.Id;

                }finally{
                    context.Configuration.AutoDetectChangesEnabled = true;
                }

            }
        }
        /// <summary>
        /// Takes a HazardReportForm that has been created by a user and saves it to DB and return it's id
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public int UpdateHazardReportForm(Raldalio.Entity.Items.HazardReportForm form, int auditUserId) => UpdateHazardReportForm(form, auditUserId, null);

        /// <summary>
        /// Saves the hazard report form on the given context (and so in its transaction), or on a context of its own when given none, and returns the form's id
        /// </summary>
        public int UpdateHazardReportForm(Raldalio.Entity.Items.HazardReportForm form, int auditUserId, RaldalioDevDB shared)
        {
            using (RaldalioDevDB own = shared == null ? DbContextFactory.Create() : null)
            {
                RaldalioDevDB context = shared ?? own;
                var entity = Mapper.MapHazardReportForm(form);

                if (form.Id == 0)
                {
                    entity.DateCreated = DateTime.Now;
                    context.Forms.Add(entity);
                    context.SaveChanges();
                    AuditTrail.Audit(context,
                        auditUserId,
                        entity.UserId,
                        entity?.ClientId,
                        entity?.Id,
                        AuditObject.Case,
                        AuditType.Create
                    );
                }
                else
                {
                    context.Entry(entity).State = EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context,
                        auditUserId,
                        entity.UserId,
                        entity?.ClientId,
                        entity?.Id,
                        AuditObject.Case,
                        AuditType.Update
                    );
                }
                return entity.Id;
            }
        }

        /// <summary>
        /// Gets and returns a list of Expenses
        /// </summary>
        /// <returns></returns>
        public List<Expense> GetAllExpenses()
        {
            List<Expense> expenses = new List<Expense>();

            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                expenses = context.Expenses.Include(p => p.Documents).Include(p => p.User).Include(p => p.User.Parent).ToList()
                    .Select(p => Mapper.MapExpense(p)).ToList();
            }
            return expenses;

        }

        /// <summary>
        /// Gets and returns a expenses by userId
        /// </summary>
        /// <returns></returns>
        public List<Expense> GetExpensesByUserId(int userId)
        {
            List<Expense> expenses = new List<Expense>();

            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                expenses = context.Expenses.Include(p => p.Documents).Include(p => p.User).Include(p => p.User.Parent).Where(p => p.UserId == userId).ToList()
                    .Select(p => Mapper.MapExpense(p)).ToList();
            }
            return expenses;

        }
        /// <summary>
        /// Gets and returns a expenses by expense status
        /// </summary>
        /// <returns></returns>
        public List<Expense> GetExpensesByExpenseStatus(Raldalio.Shared.Enums.Forms.ExpenseStatus status)
        {
            List<Expense> expenses = new List<Expense>();

            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                expenses = context.Expenses.Include(p => p.Documents).Include(p => p.User).Include(p => p.User.Parent).Where(p => p.Status == status).ToList()
                    .Select(p => Mapper.MapExpense(p)).ToList();
            }
            return expenses;

        }

        /// <summary>
        /// Sets all approved expenses created before max to paid and saves them to the DB
        /// </summary>
        /// <param name="max"></param>
        public void PayExpenses(DateTime max)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                var expenses = context.Expenses.Include(p => p.Documents).Include(p => p.User).Include(p => p.User.Parent).Where(p=>p.DateCreated<max && p.Status == ExpenseStatus.Approved).ToList();
                    foreach (var expense in expenses)
                    {
                    expense.Status = ExpenseStatus.Paid;
                    expense.DatePaid = DateTime.Now;
                    context.SaveChanges();

                    }
                return;
            }
        }



        /// <summary>
        /// Gets and returns a list of Expenses that were either created between Min and max and are paid or approved or wehre created before Min and are approved but not paid.
        /// </summary>
        /// <returns></returns>
        public List<Expense> GetPayrollExpenses(DateTime min, DateTime max)
        {
            List<Expense> expenses = new List<Expense>();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                expenses = context.Expenses.Include(p => p.Documents).Include(p => p.User).Include(p => p.User.Parent).Where(p =>
                (p.DateCreated >= min && p.DateCreated < max && (p.Status == ExpenseStatus.Paid || p.Status == ExpenseStatus.Approved))
                || (p.DateCreated <= min && p.Status == ExpenseStatus.Approved))
                    .ToList().Select(p => Mapper.MapExpense(p)).ToList();

            }
            return expenses;

        }

        /// <summary>
        /// Takes a Expense that has been created by a user and saves it to DB and return it's id
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public int UpdateExpense(Raldalio.Entity.Items.Expense form, int auditUserId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {


                var entity = Mapper.MapExpense(form);

                if (form.Id == 0)
                {
                    context.Expenses.Add(entity);
                    context.SaveChanges();
                    AuditTrail.Audit(context,
                        auditUserId,
                        entity.UserId,
                        null,
                        entity.Id,
                        AuditObject.Expense,
                        AuditType.Create
                    );
                }
                else
                {
                    context.Entry(entity).State = EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context,
                        auditUserId,
                        entity.UserId,
                        null,
                        entity.Id,
                        AuditObject.Expense,
                        AuditType.Update
                    );
                }
                return entity.Id;
            }
        }

        /// <summary>
        /// Takes a EmployeeAccidentForm that has been created by a user and saves it to DB and return it's id
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public int UpdateEmployeeAccidentForm(Raldalio.Entity.Items.EmployeeAccidentForm form, int auditUserId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {


                var entity = Mapper.MapEmployeeAccidentForm(form);

                if (form.Id == 0)
                {
                    entity.DateCreated = DateTime.Now;
                    context.Forms.Add(entity);
                    context.SaveChanges();
                    AuditTrail.Audit(context,
                        auditUserId,
                        entity.UserId,
                        entity?.ClientId,
                        entity?.Id,
                        AuditObject.Form,
                        AuditType.Create
                    );
                }
                else
                {
                    context.Entry(entity).State = EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context,
                        auditUserId,
                        entity.UserId,
                        entity?.ClientId,
                        entity?.Id,
                        AuditObject.Form,
                        AuditType.Update
                    );
                }
                return entity.Id;
            }
        }



        /// <summary>
        /// Takes a LeaveForm that has been created by a user and saves it to DB and return it's id
        /// </summary>
        /// <param name="form"></param>
        /// <param name="auditUserId"></param>
        public int LeaveForm(Raldalio.Entity.Items.LeaveForm form, int auditUserId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                try
                {
                    context.Configuration.AutoDetectChangesEnabled = false;

                    if (form.EndDate.TimeOfDay == TimeSpan.Zero)
                    {
                        // add 1 day and subtract 1 second so the end date is taken into account
                        form.EndDate = form.EndDate.Date.AddDays(1).AddSeconds(-1);
                    }
                    var entity = Mapper.MapLeaveForm(form);

                    if (form.Id == 0)
                    {
                        if (form.Appointments != null)
                        {
                            foreach (var appointments in form.Appointments)
                            {
                                var appointmentsEntity = context.Appointments.SingleOrDefault(p => p.Id == appointments.Id);
                                if (appointmentsEntity != null)
                                {
                                    entity.Appointments.Add(appointmentsEntity);
                                }
                            }
                        }
                        entity.DateCreated = DateTime.Now;
                        context.Forms.Add(entity);
                        context.SaveChanges();
                        AuditTrail.Audit(context,
                            auditUserId,
                            entity.UserId,
                            entity?.ClientId,
                            entity?.Id,
                            AuditObject.Form,
                            AuditType.Create
                        );
                    }
                    else
                    {
                        context.Entry(entity).State = EntityState.Modified;
                        context.SaveChanges();
                        AuditTrail.Audit(context,
                            auditUserId,
                            entity.UserId,
                            entity?.ClientId,
                            entity?.Id,
                            AuditObject.Form,
                            AuditType.Update
                        );
                    }
                    return entity.Id;
                }finally{
                    context.Configuration.AutoDetectChangesEnabled = true;
                }

            }
        }
        /// <summary>
        /// Takes a form that the admin has selected to cancel and saves it to the DB
        /// </summary>
        /// <param name="form"></param>
        /// <param name="auditUserId"></param>
        public void UpdateCancelForm(Raldalio.Entity.Items.Forms form, int auditUserId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                //try and find the the child entity for the current parent entity
                var current = context.CancelForms.Include(p => p.Form).Where(addr => addr.FormId == form.Id).FirstOrDefault();

                //check if the child entity has been saved for the current parent entity
                if (current == null)
                {
                    //create a new child entity 
                    var newentntity = Mapper.MapCancelForm(form.CancelForm);

                    //save the new child to the database
                    context.CancelForms.Add(newentntity);
                    context.SaveChanges();
                    AuditTrail.Audit(context,
                        auditUserId,
                        null,
                        null,
                        newentntity.FormId,
                        AuditObject.CancelForm,
                        AuditType.Create
                    );
                }
                else //if the current child entity exists 
                {
                    //old parent entity set to modifies
                    if(current != null) context.Entry(current.Form).State = EntityState.Modified;

                    //remove the current child entity from the database
                    if (current != null) context.Entry(current).State = EntityState.Deleted;

                    //apply the new changes to the context so the related entities or updated
                    if (form.CancelForm != null) context.CancelForms.Add(Mapper.MapCancelForm(form.CancelForm));
                    AuditTrail.Audit(context,
                        auditUserId,
                        null,
                        null,
                        form.Id,
                        AuditObject.CancelForm,
                        AuditType.Update,
                        oldData: current?.Clone(),
                        newData: Mapper.MapCancelForm(form.CancelForm)
                    );
                }
                //save all the changes
                context.SaveChanges();

            }
        }



        /// <summary>
        /// Takes a form type and returns all the forms that associate with the form type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.Forms> GetFormsByType(FormType type)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms
                                .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                                .Where(p => p.FormType == type).ToList()
                                .Select(p => Mapper.MapForm(p, true)).ToList();
            }
        }
        /// <summary>
        /// Gets and returns all the forms associated with all clients
        /// </summary>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.Forms> GetAllForms()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms
                                .Select(b => b).ToList()
                                .Select(p => Mapper.MapForm(p, true)).ToList();
            }
        }
        /// <summary>
        /// Gets and returns all the forms that belong to and are associated with the id
        /// </summary>
        /// <param name="id">This can be the coordinator or the child staff id</param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.Forms> GetAllFormsById(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                var query = context.Forms
                                .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                                .Where(p => p.Client.Parent.Id == id || p.UserId == id);
                return query?.ToList().Select(p => Mapper.MapForm(p, true)).ToList();
            }
        }
        /// <summary>
        /// Gets and returns all the forms that were sent by the id
        /// </summary>
        /// <param name="id">This should be the child staff id</param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.Forms> GetAllSentForms(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                var query = context.Forms
                                .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                                .Where(p => p.UserId == id);
                return query?.ToList().Select(p => Mapper.MapForm(p, true)).ToList();
            }
        }
        /// <summary>
        /// Takes an id and permission from this parent or child and return all the forms based on the ids permission role type
        /// </summary>
        /// <param name="id"></param>
        /// <param name="permissions"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.Forms> GetFormsByPermissions(int id, FormPermissions permissions)
        {
            List<Raldalio.Entity.Items.Forms> forms = null;
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                List<Raldalio.Entity.Entity.FormsEntity> entityforms = new List<Raldalio.Entity.Entity.FormsEntity>();
                if (permissions.ViewAllForms)
                {
                    entityforms.AddRange(context.Forms.OfType<IncidentFormEntity>()
                               .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).ToList());
                }

                if (permissions.ViewAllForms)
                {
                    entityforms.AddRange(context.Forms.OfType<LeaveFormEntity>()
                               .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                               .Where(p => p.User.Role.RoleType.HasFlag(RoleType.AssistanceWorkers)).ToList());
                }
                if (permissions.ViewAllForms)
                {
                    entityforms.AddRange(context.Forms.OfType<LeaveFormEntity>()
                               .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                               .Where(p => p.User.Role.RoleType.HasFlag(RoleType.Coordinators)).ToList());
                }
                if (permissions.ViewAllForms)
                {
                    entityforms.AddRange(context.Forms.OfType<LeaveFormEntity>()
                               .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                               .Where(p => p.User.Role.RoleType.HasFlag(RoleType.ChildStaff)).ToList());
                }
                entityforms.AddRange(context.Forms.OfType<FormsEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).Where(p => p.Client.Parent.Id == id || p.UserId == id));
                if (entityforms != null)
                {
                    forms = entityforms.ToList().Select(p => Mapper.MapForm(p, true)).ToList();
                    forms = forms.DistinctBy(p => p.Id).ToList();
                }
            }
            return forms;
        }
        /// <summary>
        /// Gets and returns a list of Incident forms, filtered by the parent id if a parent user
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.IncidentForm> GetIncidentFormsByUser(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms.OfType<IncidentFormEntity>()
                   .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                   .Where(p => p.Client.Parent.Id == id || p.UserId == id || p.ClientId == id).ToList()
                   .Select(p => Mapper.MapIncidentForm(p)).ToList();
            }
        }

        /// <summary>
        /// Gets and returns a list of EmployeeAccidentForm forms, filtered by the parent id if a parent user
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.EmployeeAccidentForm> GetEmployeeAccidentFormsByUser(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms.OfType<EmployeeAccidentFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                   .Where(p => p.Client.Parent.Id == id || p.UserId == id).ToList()
                   .Select(p => Mapper.MapEmployeeAccidentForm(p)).ToList();
            }
        }


        /// <summary>
        /// Takes an id and permission from this parent or child and return all the incident forms based on the ids permission role type
        /// </summary>
        /// <param name="id"></param>
        /// <param name="permissions"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.IncidentForm> GetIncidentFormsByPermissions(int id, FormPermissions permissions)
        {
            List<Raldalio.Entity.Items.IncidentForm> forms = null;
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                List<Raldalio.Entity.Entity.IncidentFormEntity> entityforms = new List<Raldalio.Entity.Entity.IncidentFormEntity>();
                if (permissions.ViewAllForms)
                {
                    entityforms.AddRange(context.Forms.OfType<Raldalio.Entity.Entity.IncidentFormEntity>()
                   .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).ToList());
                }
                else
                {
                    entityforms.AddRange(context.Forms.OfType<Raldalio.Entity.Entity.IncidentFormEntity>()
              .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).Where(p => p.Client.Parent.Id == id || p.UserId == id));
                }

                if (entityforms != null)
                {
                    forms = entityforms.ToList().Select(p => Mapper.MapIncidentForm(p)).ToList();
                    forms = forms.DistinctBy(p => p.Id).ToList();
                }
            }
            return forms;
        }
        /// <summary>
        /// Takes an id and permission from this parent or child and return all the EmployeeAccidentForm based on the ids permission role type
        /// </summary>
        /// <param name="id"></param>
        /// <param name="permissions"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.EmployeeAccidentForm> GetEmployeeAccidentFormsByPermissions(int id, FormPermissions permissions)
        {
            List<Raldalio.Entity.Items.EmployeeAccidentForm> forms = null;
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                List<Raldalio.Entity.Entity.EmployeeAccidentFormEntity> entityforms = new List<Raldalio.Entity.Entity.EmployeeAccidentFormEntity>();
                if (permissions.ViewAllForms)
                {
                    entityforms.AddRange(context.Forms.OfType<Raldalio.Entity.Entity.EmployeeAccidentFormEntity>()
                   .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).ToList());
                }
                else
                {
                    entityforms.AddRange(context.Forms.OfType<Raldalio.Entity.Entity.EmployeeAccidentFormEntity>()
              .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).Where(p => p.Client.Parent.Id == id || p.UserId == id));
                }

                if (entityforms != null)
                {
                    forms = entityforms.ToList().Select(p => Mapper.MapEmployeeAccidentForm(p)).ToList();
                    forms = forms.DistinctBy(p => p.Id).ToList();
                }
            }
            return forms;
        }
        /// <summary>
        /// Takes an id and permission from this parent or child and return all the hazardReport based on the ids permission role type
        /// </summary>
        /// <param name="id"></param>
        /// <param name="permissions"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.HazardReportForm> GetHazardReportFormsByPermissions(int id, FormPermissions permissions)
        {
            List<Raldalio.Entity.Items.HazardReportForm> forms = null;
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                List<Raldalio.Entity.Entity.HazardReportFormEntity> entityforms = new List<Raldalio.Entity.Entity.HazardReportFormEntity>();
                if (permissions.ViewAllForms)
                {
                    entityforms.AddRange(context.Forms.OfType<Raldalio.Entity.Entity.HazardReportFormEntity>()
                   .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).ToList());
                }
                else
                {
                    entityforms.AddRange(context.Forms.OfType<Raldalio.Entity.Entity.HazardReportFormEntity>()
              .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).Where(p => p.Client.Parent.Id == id || p.UserId == id));
                }

                if (entityforms != null)
                {
                    forms = entityforms.ToList().Select(p => Mapper.MapHazardReportForm(p)).ToList();
                    forms = forms.DistinctBy(p => p.Id).ToList();
                }
            }
            return forms;
        }
        /// <summary>
        /// Takes an id of the incident form and returns it 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Raldalio.Entity.Items.IncidentForm GetIncidentFormById(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return Mapper.MapIncidentForm(context.Forms.OfType<Raldalio.Entity.Entity.IncidentFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                   .Where(p => p.Id == id).SingleOrDefault());
            }
        }

        /// <summary>
        /// Takes an id and returns all the LeaveForms allocated to that user
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.LeaveForm> GetLeaveFormsByUser(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
               var x= context.Forms.OfType<LeaveFormEntity>()
                    .Include(p => p.Client).Include(p=>p.CancelForm).Include(p => p.User).Include(p => p.User.Parent).Include(p=>p.LeaveType.AppointmentColor)
                   .Where(p => p.UserId == id).ToList();
               return  x.Select(p => Mapper.MapLeaveForm(p)).ToList();
            }
        }


        /// <summary>
        /// Gets and returns all the Incident forms
        /// </summary>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.IncidentForm> GetAllIncidentForms()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms.OfType<Raldalio.Entity.Entity.IncidentFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                    .ToList().Select(p => Mapper.MapIncidentForm(p)).ToList();
            }
        }
        /// <summary>
        /// Gets and returns all the leave forms
        /// </summary>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.LeaveForm> GetAllLeaveForms()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms.OfType<LeaveFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).Include(p=> p.LeaveType)
                    .ToList().Select(p => Mapper.MapLeaveForm(p)).ToList();
            }
        }
        /// <summary>
        /// Gets and returns all the hazard forms
        /// </summary>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.HazardReportForm> GetAllHazardForms()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).Include(p => (p as HazardReportFormEntity).Documents)
                    .OfType<HazardReportFormEntity>()
                    .ToList().Select(p => Mapper.MapHazardReportForm(p)).ToList();
            }
        }

        /// <summary>
        /// Gets and returns all the employee accident forms
        /// </summary>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.EmployeeAccidentForm> GetAllEmployeeAccidentForms()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms.OfType<Raldalio.Entity.Entity.EmployeeAccidentFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                    .ToList().Select(p => Mapper.MapEmployeeAccidentForm(p)).ToList();
            }
        }
        /// <summary>
        /// Takes an id and returns all the LeaveForms allocated to that user and child users, if permissions are off, returns ony for that user
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.LeaveForm> GetLeaveFormsByPermissions(int id, FormPermissions permissions)
        {
            List<Raldalio.Entity.Items.LeaveForm> forms = null;
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                List<Raldalio.Entity.Entity.LeaveFormEntity> entityforms = new List<Raldalio.Entity.Entity.LeaveFormEntity>();
                if (!permissions.ViewAllForms)
                {
                    entityforms.AddRange(context.Forms.OfType<LeaveFormEntity>()
                   .Include(p => p.CancelForm).Include(p => p.User).Include(p => p.User.Parent).Include(p=>p.LeaveType)
                   .Where(p => p.User.Parent.Id == id || p.UserId == id));
                }
                else
                {
                    entityforms.AddRange(context.Forms.OfType<LeaveFormEntity>()
                   .Include(p => p.CancelForm).Include(p => p.User).Include(p => p.User.Parent).Include(p => p.LeaveType).ToList());
                }

                if (entityforms != null)
                {
                    forms = entityforms.ToList().Select(p => Mapper.MapLeaveForm(p)).ToList();
                    forms = forms.DistinctBy(p => p.Id).ToList();
                }
            }
            return forms;
        }
        /// <summary>
        /// Takes an id of the LeaveForm and returns it 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Raldalio.Entity.Items.LeaveForm GetLeaveFormById(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return Mapper.MapLeaveForm(context.Forms.OfType<LeaveFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).Include(p=>p.Appointments).Include(p => p.LeaveType)
                   .Where(p => p.Id == id).SingleOrDefault());
            }
        }


        /// <summary>
        /// Gets all and returns all the ClientReviewForm
        /// </summary>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.ClientReviewForm> GetAllClientReviewForms()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms.OfType<ClientReviewFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).Include(p => p.Goal)
                    .ToList().Select(p => Mapper.MapClientReviewForm(p)).ToList();
            }
        }
        /// <summary>
        /// Gets all and returns all the ClientReviewForm within the timeframe provided
        /// </summary>
        /// <param name="Start"></param>
        /// <param name="End"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.ClientReviewForm> GetClientReviewFormsInDateRange(DateTime Start, DateTime End)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms.OfType<ClientReviewFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent).Include(p => p.Goal).Where(p=>p.DateCreated <= End 
                    && p.DateCreated >= Start)
                    .ToList().Select(p => Mapper.MapClientReviewForm(p)).ToList();
            }
        }

        /// <summary>
        /// Gets and returns all the ClientReviewForm for a specified user or client
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.ClientReviewForm> GetClientReviewFormsByUser(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms.OfType<ClientReviewFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                    .Include(p => p.Goal)
                    .Where(p => p.UserId == id || p.ClientId == id)
                    .ToList().Select(p => Mapper.MapClientReviewForm(p)).ToList();
            }
        }
        /// <summary>
        /// Gets and returns all the ClientReviewForm for anyone that the coordinator should be able to view based on team aspects of the vendor
        /// </summary>
        /// <param name="coordinatorId"></param>
        /// <returns></returns>
        public List<Raldalio.Entity.Items.ClientReviewForm> GetClientReviewFormsByTeam(int coordinatorId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.Forms.OfType<ClientReviewFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                    .Include(p => p.Goal)
                    .Where(p => p.UserId == coordinatorId || p.Client.ParentId == coordinatorId 
                    || p.User.ParentId == coordinatorId || p.Client.LeadSupportWorkerId == coordinatorId)
                    .ToList().Select(p => Mapper.MapClientReviewForm(p)).ToList();
            }
        }
        /// <summary>
        /// Gets and returns a specific client review form based on the id provided
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Raldalio.Entity.Items.ClientReviewForm GetClientReviewForm(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return (Mapper.MapClientReviewForm(context.Forms.OfType<ClientReviewFormEntity>()
                    .Include(p => p.Client).Include(p => p.User).Include(p => p.User.Parent)
                    .Include(p => p.Goal)
                    .Where(p => p.Id == id)
                    .SingleOrDefault()));
            }
        }
        /// <summary>
        /// Takes a ClientReviewForm that has been created by a user and saves it to DB and return it's id
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public int ClientReview(Raldalio.Entity.Items.ClientReviewForm form, int auditUserId)
        {
            var entity = Mapper.MapClientReviewForm(form);

            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                if (form.Id == 0)
                {
                    entity.DateCreated = DateTime.Now;
                    context.Forms.Add(entity);
                    context.SaveChanges();
                    AuditTrail.Audit(context,
                        auditUserId,
                        entity.UserId,
                        entity?.ClientId,
                        entity?.Id,
                        AuditObject.Form,
                        AuditType.Create
                    );
                }
                else
                {
                    context.Entry(entity).State = EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context,
                        auditUserId,
                        entity.UserId,
                        entity?.ClientId,
                        entity?.Id,
                        AuditObject.Form,
                        AuditType.Update
                    );
                }
            }
            return entity.Id;
        }

        
    }
}
