/*
 * Reads and writes progress notes, routines, goal steps, next-of-kin rows and expenses, and
 * derives staff and client lists from appointment records. Every method opens its own database
 * context from DbContextFactory.Create and disposes it before returning, so no entity or context
 * is shared between calls. Query results are materialised with ToList and then converted to
 * contract objects by Mapper; saves go the other way, from contract object to entity. Creating or
 * editing a progress note also writes an audit record through AuditTrail.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.ProgressNotes;
using Raldalio.WCF.Contracts;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data;
using Raldalio.Shared.Enums.Appointments;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        /// <summary>
        /// Gathers every note within the date window that is linked to userId, then narrows the
        /// list by the ViewStatus values the caller's role may see.
        /// </summary>
        public List<ProgressNote> GetNotesByPermission(Role role, int userId, DateTime startDate, DateTime endDate)
        {
            var notes = new List<ProgressNote>();

            using (var dbc = DbContextFactory.Create())
            {
                var myClients = new List<int>();

                // Collects the ids of clients this staff member had appointments with inside the
                // window, counting only clients whose role carries the Client flag. The notes
                // query below uses this list.
                myClients.AddRange(dbc.Appointments.Include(p => p.Client).Include(p => p.Client.Role).Where(p => p.StaffId == userId && (p.Client.Role.RoleType & RoleType.Client) == RoleType.Client && p.Start >= startDate && p.Start <= endDate).Select(p => p.Client.Id).Distinct());

                // A note qualifies if its subject or author points to userId through any listed
                // link, or if its subject is one of the clients collected above. ToList runs
                // before Select so Mapper is called in memory rather than inside the SQL query.
                notes = dbc.Notes.Include(p => p.User).Include(p => p.AuthorObj).Where(p => (p.User.LeadSupportWorkerId == userId || p.User.ParentId == userId || p.AuthorObj.ParentId == userId || p.UserId == userId || myClients.Contains(p.UserId)) && p.Date >= startDate && p.Date <= endDate).ToList().Select((ProgressNoteEntity p) =>
                {
                    return Mapper.MapProgressNote(p);
                }).ToList();


                // The first matching case wins. For example, a role with both the Caregiver and
                // SupportWorker flags takes the first branch and sees FollowUpRequired, FollowedUp
                // and Neither notes, not ReadOnly ones. A role with none of these flags keeps the
                // whole unfiltered list.
                switch (role.RoleType)
                {
                    case RoleType v when v.HasFlag(RoleType.FamilyMember):
                    case RoleType v1 when v1.HasFlag(RoleType.Client):
                    case RoleType v2 when v2.HasFlag(RoleType.Caregiver):
                        notes = notes.Where(p => p.ViewStatus == ProgressNotesViewStatus.FollowUpRequired || p.ViewStatus == ProgressNotesViewStatus.FollowedUp || p.ViewStatus == ProgressNotesViewStatus.Neither).ToList();
                        break;
                    case RoleType v when v.HasFlag(RoleType.Consultant):
                    case RoleType v1 when v1.HasFlag(RoleType.Contractor):
                        notes = notes.Where(p => p.ViewStatus == ProgressNotesViewStatus.FollowedUp || p.ViewStatus == ProgressNotesViewStatus.Neither).ToList();
                        break;
                    case RoleType v when v.HasFlag(RoleType.SupportWorker):
                        notes = notes.Where(p => p.ViewStatus == ProgressNotesViewStatus.ReadOnly || p.ViewStatus == ProgressNotesViewStatus.Neither).ToList();
                        break;
                }
            }

            return notes;
        }

        public List<ProgressNote> GetAllNotes()
        {
            var notes = new List<ProgressNote>();

            using (var dbc = DbContextFactory.Create())
            {
                notes = dbc.Notes.Include(p => p.User.Role).ToList().Select((ProgressNoteEntity p) =>
                {
                    return Mapper.MapProgressNote(p);
                }).ToList();
            }

            return notes;
        }

        public List<ProgressNote> GetNotesByAuthor(int authorId)
        {
            var notes = new List<ProgressNote>();

            using (var dbc = DbContextFactory.Create())
            {
                notes = dbc.Notes.Include(p => p.User.Role).Where(p => p.AuthorId == authorId).ToList().Select((ProgressNoteEntity p) =>
                {
                    return Mapper.MapProgressNote(p);
                }).ToList();
            }

            return notes;
        }

        /// <summary>
        /// Returns -1 for an empty note text, the new or existing id on a save, and 0 when a new
        /// note duplicates a stored one, since no insert happens then.
        /// </summary>
        public int UpdateNote(ProgressNote progressNote, int auditUserId)
        {
            if (string.IsNullOrEmpty(progressNote.Note))
            {
                return -1;
            }

            var note = Mapper.MapProgressNote(progressNote);
            using (var dbc = DbContextFactory.Create())
            {

                // Single throws if no user has this id. The user's role decides which audit field
                // receives the user id.
                var user = dbc.Users.Include(p => p.Role).Single(p => p.Id == progressNote.UserId);
                note.ClientName = user.FullName;
                var isClient = user.Role.RoleType.HasFlag(RoleType.Client);

                // A stored note with the same text, date and author counts as a duplicate, which
                // blocks a second insert of an identical submission.
                var existingNotes = dbc.Notes.Where(p => p.Note == progressNote.Note && p.Date == progressNote.Date && p.AuthorId == progressNote.AuthorId);

                if (note.Id == 0 && existingNotes.Count() == 0)
                {
                    // A new note's date is replaced with the server's current time.
                    note.Date = DateTime.Now;
                    dbc.Notes.Add(note);
                    // SaveChanges fills in the generated key, so note.Id holds the new id for the
                    // audit call and the return value.
                    dbc.SaveChanges();

                    AuditTrail.Audit(dbc, auditUserId, !isClient ? note.UserId : default(int?), isClient ? note.UserId : default(int?), note.Id, AuditObject.Progress_Note, AuditType.Create);
                }
                else if (note.Id != 0)
                {
                    // The previous state is read without tracking and cloned, so it can serve as
                    // the audit's "before" value. Loading it untracked also keeps it from clashing
                    // with the attached copy that has the same key.
                    var oldNote = dbc.Notes.AsNoTracking().SingleOrDefault(p => p.Id == note.Id).Clone();

                    // Marking the detached entity as Modified writes all its columns, so the
                    // caller must send a fully populated note.
                    dbc.Entry(note).State = System.Data.Entity.EntityState.Modified;
                    dbc.SaveChanges();

                    AuditTrail.Audit(dbc, auditUserId, !isClient ? oldNote.UserId : default(int?), isClient ? oldNote.UserId : default(int?), note.Id, AuditObject.Progress_Note, AuditType.Update, oldNote, note);
                }

            }

            return note.Id;
        }

        public void DeleteNote(int id)
        {
            using (var dbc = DbContextFactory.Create())
            {
                var entity = dbc.Notes.SingleOrDefault(p => p.Id == id);
                dbc.Entry(entity).State = System.Data.Entity.EntityState.Deleted;
                dbc.SaveChanges();
            }
        }

        /// <summary>
        /// An Id of 0 means insert; any other Id overwrites every column of the existing row. The
        /// key is read back after SaveChanges.
        /// </summary>
        public int UpdateRoutine(Routine routine)
        {
            var entity = Mapper.MapRoutine(routine);
            using (var dbc = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    dbc.Routines.Add(entity);
                }
                else
                {
                    dbc.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                }
                dbc.SaveChanges();
            }

            return entity.Id;
        }

        public void DeleteRoutine(int id)
        {
            using (var dbc = DbContextFactory.Create())
            {
                var entity = dbc.Routines.SingleOrDefault(p => p.Id == id);
                dbc.Entry(entity).State = System.Data.Entity.EntityState.Deleted;
                dbc.SaveChanges();
            }
        }

        public void DeleteGoalStep(int id)
        {
            using (var dbc = DbContextFactory.Create())
            {
                var entity = dbc.GoalSteps.SingleOrDefault(p => p.Id == id);
                dbc.Entry(entity).State = System.Data.Entity.EntityState.Deleted;
                dbc.SaveChanges();
            }
        }

        public void DeleteNextOfKin(int id)
        {
            using (var dbc = DbContextFactory.Create())
            {
                var entity = dbc.NextOfKin.SingleOrDefault(p => p.Id == id);
                dbc.Entry(entity).State = System.Data.Entity.EntityState.Deleted;
                dbc.SaveChanges();
            }
        }

        /// <summary>
        /// Uses the same insert-or-overwrite rule as UpdateRoutine, keyed on Id being 0.
        /// </summary>
        public int UpdateExpense(Expense expense)
        {
            var entity = Mapper.MapExpense(expense);
            using (var dbc = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    dbc.Expenses.Add(entity);
                }
                else
                {
                    dbc.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                }
                dbc.SaveChanges();
            }

            return entity.Id;
        }

        /// <summary>
        /// Lists the staff ids from both current and archived appointments of the client, with
        /// duplicates removed. A single null stays in the list if some appointment has no staff.
        /// </summary>
        public List<int?> GetStaffHistory(int id)
        {
            var staff = new List<int?>();

            using (var dbc = DbContextFactory.Create())
            {
                var appointments = dbc.Appointments.AsNoTracking().Where(p => p.ClientId == id).Select(s => s.StaffId).ToList();
                var archivedAppointments = dbc.ArcivedAppointments.AsNoTracking().Where(p => p.ClientId == id).Select(s => s.StaffId).ToList();

                staff.AddRange(appointments);
                staff.AddRange(archivedAppointments);

                staff = staff.Distinct().ToList();
            }

            return staff;
        }

        public List<int?> GetCurrentStaffIds(int id)
        {
            List<int?> staff = new List<int?>();

            using (var dbc = DbContextFactory.Create())
            {
                // DateTime.Today is midnight, so appointments that started earlier today still
                // count as current.
                staff = dbc.Appointments.AsNoTracking().Where(p => p.ClientId == id && p.Start >= DateTime.Today).Select(s => s.StaffId).Distinct().ToList();
            }

            return staff;
        }

        public List<User> GetCurrentClients(int id)
        {
            var clients = new List<User>();

            using (var dbc = DbContextFactory.Create())
            {
                // Looks back 15 days: a staff member keeps a client as current while a
                // non-cancelled appointment started within that span or lies ahead.
                var date = DateTime.Today.AddDays(-15);
                var appointments = dbc.Appointments.Include(p => p.Client).Where(p => p.StaffId == id && p.Client != null && p.Start >= date && p.Status != AppointmentStatus.Cancelled).Select(s => s.Client).Include(p => p.Role).Include(p => p.PhotoId).Distinct();

                if (appointments != null)
                {
                    clients = appointments.ToList().Select(p => Mapper.MapUser(p)).ToList();
                }
            }

            return clients;
        }
    }
}
