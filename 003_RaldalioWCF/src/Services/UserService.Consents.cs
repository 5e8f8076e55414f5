/*
 * Reads and writes a client's consent records, leave adjustments, termination date and lookup
 * lists for the user service. Each method opens its own context from DbContextFactory and disposes
 * it before returning, so no tracked entities are shared between calls. Create and edit paths save
 * first and then write an audit entry with the row's id. Edit paths also pass a detached copy of
 * the stored row, read before saving, so the audit can compare old and new values. Read methods
 * load entities and map them to item types with Raldalio.Entity.Mapper before the context closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.WCF.Contracts;
using Raldalio.Data;
using EntityItem = Raldalio.Entity.Items;
using EntityFramework = Raldalio.Entity.Entity;
using ServiceTypeInvoicingType = Raldalio.Shared.Enums.Service.InvoicingType;
using System.Data.Entity;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.General;
using MySql.Data.MySqlClient;
using System.Transactions;
using MySqlX.XDevAPI.Relational;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        /// <summary>
        /// Returns the clients to invoice under monthly SIL. A client qualifies through any
        /// appointment that meets every condition below: it is not a no-show, its service line's
        /// service type invoices MonthlySIL, its appointment type carries the ClientNotPresent
        /// flag, and its processing status is Complete or Pending.
        /// </summary>
        public List<EntityItem.User> GetSILInvoicingUsers(DateTime maximum)
        {
            List<EntityItem.User> users = new List<EntityItem.User>();

            using (var db = DbContextFactory.Create())
            {
                // The Start <= maximum test is inclusive, so an appointment starting exactly at
                // maximum still counts.
                var appointments = db.Appointments
                    .Include(p => p.Client)
                    .Include(p => p.AppointmentType)
                    .Include(p => p.ServiceLine)
                    .Include(p => p.ServiceLine.ServiceType)
                    .Where(p =>
                        p.Client != null &&
                        p.Start <= maximum &&
                        (int)p.Status != (int)AppointmentStatus.NoShow &&
                        (int)p.ServiceLine.ServiceType.InvoicingType == (int)ServiceTypeInvoicingType.MonthlySIL &&
                        p.AppointmentType.Type.HasFlag(SubAppointmentType.ClientNotPresent) &&
                        ((int)p.ProcessingStatus == (int)AppointmentProcessingStatus.Complete ||
                         (int)p.ProcessingStatus == (int)AppointmentProcessingStatus.Pending));

                // Distinct runs over Client entities inside the query, so a client with three
                // matching appointments is returned once. ToList loads the rows before MapUser
                // runs, because the mapper cannot be translated into SQL.
                users = appointments.Select(s => s.Client).Distinct().ToList().Select(p => Raldalio.Entity.Mapper.MapUser(p)).ToList();

            }

            return users;
        }

        /// <summary>
        /// Sets the termination date only when every service line of the user is Terminated. A user
        /// with no service lines at all also passes, since Any over an empty set is false. If even
        /// one line is in another status, nothing is saved.
        /// </summary>
        public void TerminateClient(int userId, DateTime terminateDate)
        {
            using (var db = DbContextFactory.Create())
            {
                if (!db.ServiceLines.Where(p => p.UserId == userId).Any(p => p.Status != Raldalio.Shared.Enums.Service.ServiceLineStatus.Terminated))
                {
                    var user = db.Users.SingleOrDefault(p => p.Id == userId);
                    user.TerminationDate = terminateDate;
                    db.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Unlike TerminateClient, this writes the date with no service line check.
        /// </summary>
        public void UpdateTermatinationDate(int userId, DateTime terminationDate)
        {
            using (var db = DbContextFactory.Create())
            {
                var user = db.Users.SingleOrDefault(p => p.Id == userId);
                user.TerminationDate = terminationDate;
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Runs one query per user and appends each user's next-of-kin in the order of the input
        /// list. An empty list gives an empty result without querying.
        /// </summary>
        public List<EntityItem.NextOfKin> GetContactsFromUsers(List<EntityItem.User> users)
        {
            List<EntityItem.NextOfKin> contacts = new List<EntityItem.NextOfKin>();
            using (var db = DbContextFactory.Create())
            {
                foreach(EntityItem.User user in users)
                {
                    contacts.AddRange(db.NextOfKin.Where(p => p.UserId == user.Id).ToList().Select(d => Raldalio.Entity.Mapper.MapNextOfKin(d)).ToList());
                }
            }
            return contacts;
        }

        /// <summary>
        /// The row is found by consent.Id alone. clientId is used only to tag the audit entry.
        /// </summary>
        public bool DeleteNoConsent(EntityItem.NoConsent consent, int auditUserId, int clientId)
        {

            using (var db = DbContextFactory.Create())
            {
                var c = db.NoConsents.SingleOrDefault(p => p.Id == consent.Id);


                db.NoConsents.Remove(c);
                // SaveChanges returns the number of rows written, so r is true when the delete
                // reached the database. The audit then records either Delete or ErrorDelete, using
                // the Id still held on the removed object.
                var r = db.SaveChanges() > 0;

                if (r)
                {
                    Raldalio.Data.AuditTrail.Audit(db, auditUserId, null, clientId, c.Id, AuditObject.NoConsent, AuditType.Delete);
                }
                else
                {
                    Raldalio.Data.AuditTrail.Audit(db, auditUserId, null, clientId, c.Id, AuditObject.NoConsent, AuditType.ErrorDelete);
                }

                return r;
            }
        }

        /// <summary>
        /// Inserts when the mapped Id is 0 and otherwise overwrites the stored row. In both cases
        /// it returns the row's Id, which after an insert is the key the database generated.
        /// </summary>
        public int UpdateConsent(EntityItem.NoConsent consent, int auditUserId)
        {
            EntityFramework.NoConsentEntity _consent = Raldalio.Entity.Mapper.MapConsent(consent);

            using (var db = DbContextFactory.Create())
            {
                if (_consent.Id == 0)
                {
                    db.NoConsents.Add(_consent);
                    db.SaveChanges();

                    // The audit runs after SaveChanges, because only then does _consent.Id hold
                    // the generated key.
                    Raldalio.Data.AuditTrail.Audit(db, auditUserId, null, null, _consent.Id, AuditObject.NoConsent, AuditType.Create);
                }
                else
                {
                    // AsNoTracking keeps this snapshot out of the context. Otherwise attaching
                    // _consent with the same key on the next line would clash with an already
                    // tracked instance.
                    var oldCon = db.NoConsents.AsNoTracking().SingleOrDefault(p => p.Id == _consent.Id).Clone();
                    // Marking the entry Modified writes every mapped column, so fields left unset
                    // on the incoming item overwrite the stored values.
                    db.Entry(_consent).State = EntityState.Modified;
                    db.SaveChanges();

                    Raldalio.Data.AuditTrail.Audit(db, auditUserId, null, null, _consent.Id, AuditObject.NoConsent, AuditType.Edit, oldCon, _consent);
                }
                
            }

            return _consent.Id;
        }

        /// <summary>
        /// Only creates adjustments; an item that already has an Id is returned as is, with no
        /// change to the balance.
        /// </summary>
        public int UpdateLeaveAdjustment(EntityItem.LeaveAdjustment adjustment, int auditUserId)
        {
            if (adjustment.Id != 0) { return adjustment.Id; }

            EntityFramework.LeaveAdjustmentEntity _adjustment = Raldalio.Entity.Mapper.MapLeaveAdjustment(adjustment);

            using (var db = DbContextFactory.Create())
            {
                if (_adjustment.Id == 0)
                {
                    // The opening balances are copied from the balance before the adjustment is
                    // applied. Example: Accrual 10, Earned 5, EarnedAdjustment +2,
                    // AccruedAdjustment -3 stores openings 10 and 5, then leaves Earned 7, Accrual
                    // 7 and ClosingBalance 14.
                    var balance = db.LeaveBalances.SingleOrDefault(p => p.Id == adjustment.LeaveBalanceId);

                    _adjustment.AccruedOpeningBalance = balance.Accrual;
                    _adjustment.EarnedOpeningBalance = balance.Earned;

                    // LastUpdated moves to UpdatedTo for every non-manual adjustment, and for a
                    // manual one only when UpdateLastUpdated is set.
                    if (!adjustment.ManualAdjustment || adjustment.UpdateLastUpdated)
                    {
                        balance.LastUpdated = _adjustment.UpdatedTo;
                    }    

                    balance.Earned = balance.Earned + _adjustment.EarnedAdjustment;
                    balance.Accrual = balance.Accrual + _adjustment.AccruedAdjustment;

                    balance.ClosingBalance = balance.Earned + balance.Accrual;


                    db.LeaveAdjustments.Add(_adjustment);
                    // The balance is tracked by this context, so this single save inserts the
                    // adjustment and updates the balance together.
                    db.SaveChanges();

                    Raldalio.Data.AuditTrail.Audit(db, auditUserId, null, null, _adjustment.Id, AuditObject.LeaveAdjustment, AuditType.Create);
                }
                db.SaveChanges();
            }

            return _adjustment.Id;
        }

        /// <summary>
        /// Same insert-or-overwrite and audit pattern as UpdateConsent, applied to media consents.
        /// </summary>
        public int UpdateMediaConsent(EntityItem.MediaConsent consent, int auditUserId)
        {
            EntityFramework.MediaConsentEntity _consent = Raldalio.Entity.Mapper.MapConsent(consent);

            using (var db = DbContextFactory.Create())
            {
                if (_consent.Id == 0)
                {
                    db.MediaConsents.Add(_consent);
                    db.SaveChanges();

                    Raldalio.Data.AuditTrail.Audit(db, auditUserId, null, null, _consent.Id, AuditObject.MediaConsent, AuditType.Create);
                }
                else
                {
                    var oldCon = db.MediaConsents.AsNoTracking().SingleOrDefault(p => p.Id == _consent.Id).Clone();
                    db.Entry(_consent).State = EntityState.Modified;
                    db.SaveChanges();

                    Raldalio.Data.AuditTrail.Audit(db, auditUserId, null, null, _consent.Id, AuditObject.MediaConsent, AuditType.Edit, oldCon, _consent);
                }
            }

            return _consent.Id;
        }

        /// <summary>
        /// Same insert-or-overwrite and audit pattern as UpdateConsent, applied to
        /// RaldalioConsents.
        /// </summary>
        public int UpdateRaldalioConsent(EntityItem.RaldalioConsent consent, int auditUserId)
        {
            EntityFramework.RaldalioConsentEntity _consent = Raldalio.Entity.Mapper.MapConsent(consent);

            using (var db = DbContextFactory.Create())
            {
                if (_consent.Id == 0)
                {
                    db.RaldalioConsents.Add(_consent);
                    db.SaveChanges();

                    Raldalio.Data.AuditTrail.Audit(db, auditUserId, null, null, _consent.Id, AuditObject.RaldalioConsent, AuditType.Create);
                }
                else
                {
                    var oldCon = db.RaldalioConsents.AsNoTracking().SingleOrDefault(p => p.Id == _consent.Id).Clone();
                    db.Entry(_consent).State = EntityState.Modified;
                    db.SaveChanges();

                    Raldalio.Data.AuditTrail.Audit(db, auditUserId, null, null, _consent.Id, AuditObject.RaldalioConsent, AuditType.Edit, oldCon, _consent);
                }
            }

            return _consent.Id;
        }

        public List<EntityItem.NoConsent> GetConsent(int userId)
        {
            List<EntityItem.NoConsent> consents = new List<EntityItem.NoConsent>();
            using (var db = DbContextFactory.Create())
            {
                // ToList loads the whole NoConsents table, and the UserId filter then runs in
                // memory. A user with no rows gets an empty list.
                consents = db.NoConsents.ToList().Where(p => p.UserId == userId).Select(d => Raldalio.Entity.Mapper.MapConsent(d)).ToList();
            }
            return consents;
        }

        public List<EntityItem.MediaConsent> GetMediaConsent(int userId)
        {
            List<EntityItem.MediaConsent> consents = new List<EntityItem.MediaConsent>();
            using (var db = DbContextFactory.Create())
            {
                // Loads every media consent row before filtering by UserId in memory.
                consents = db.MediaConsents.ToList().Where(p => p.UserId == userId).Select(d => Raldalio.Entity.Mapper.MapConsent(d)).ToList();
            }
            return consents;
        }

        public List<EntityItem.RaldalioConsent> GetRaldalioConsent(int userId)
        {
            List<EntityItem.RaldalioConsent> consents = new List<EntityItem.RaldalioConsent>();
            using (var db = DbContextFactory.Create())
            {
                // Loads every RaldalioConsents row before filtering by UserId in memory.
                consents = db.RaldalioConsents.ToList().Where(p => p.UserId == userId).Select(d => Raldalio.Entity.Mapper.MapConsent(d)).ToList();
            }
            return consents;
        }

        public List<EntityItem.Ethnicity> GetAllEthnicities()
        {
            List<EntityItem.Ethnicity> ethnicities = new List<EntityItem.Ethnicity>();
            using (var db = DbContextFactory.Create())
            {
                // Include loads each ethnicity's UserList in the same query, so MapEthnicities has
                // the users available after the context is disposed.
                ethnicities = db.Ethnicities.Include(p => p.UserList).ToList().Select(d => Raldalio.Entity.Mapper.MapEthnicities(d)).ToList();
            }
            return ethnicities;
        }
        public List<EntityItem.Languages> GetAllLanguages()
        {
            List<EntityItem.Languages> languages = new List<EntityItem.Languages>();
            using (var db = DbContextFactory.Create())
            {
                // Include loads each language's UserList eagerly, so MapLanguages receives the
                // related users before the context is disposed.
                languages = db.Languages.Include(p => p.UserList).ToList().Select(d => Raldalio.Entity.Mapper.MapLanguages(d)).ToList();
            }
            return languages;
        }
    }
}
