/*
 * Serves user-related reads and writes for the WCF user service. It works through the repositories
 * on the shared DataContext.UnitOfWork and converts between database entities and contract objects
 * with Mapper. Read methods build a repository query, often run it with ToList, and map each row.
 * Others return lazily mapped sequences or IQueryable wrappers around results already mapped in
 * memory. Save methods map the incoming contract object to an entity. A zero or non-positive Id
 * adds it as new; otherwise the tracked row is loaded, fields are copied onto it, and the unit of
 * work's Save runs. Photo uploads pass through PhotoIdUpdate, which writes the file to disk and
 * records the photo on the user.
 */
#region

using Raldalio.Data.Data;
using Raldalio.Data.Repositories.Implementation;
using Raldalio.Data.Repositories.Interfaces;
using Raldalio.Entity;
using Raldalio.Entity.Extensions;
using Raldalio.Entity.Items;
using Raldalio.Shared;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.ProgressNotes;
using Raldalio.Shared.Enums.Report;
using Raldalio.Shared.Enums.User;
using Raldalio.Shared.Enums.Webservice;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using Z.EntityFramework.Plus;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.ServiceModel;
using Raldalio.Shared.Helpers;
using static System.Data.Entity.DbFunctions;
using System.Linq;
using System.Web;
using System.Text;
using MySql.Data.MySqlClient;
using MySqlX.XDevAPI.Relational;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Raldalio.Entity.Entity;
#endregion

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        /// <summary>
        /// Returns every user flagged IsClient, whether template, terminated or locked. The role
        /// type is loaded with each row.
        /// </summary>
        public IEnumerable<User> GetClients()
        {
            // ToList runs the database query before Select, so MapUser works on loaded entities in
            // memory.
            return DataContext.UnitOfWork.UserRepository
                .Query(includeProperties: r => r.Select(u => u.Role.RoleType))
                .Where(r => r.IsClient == true)
                .ToList()
                .Select(u => Mapper.MapUser(u))
                .ToList();
        }

        /// <summary>
        /// Same as the parameterless overload, but the database filter also keeps only rows whose
        /// IsTemplate equals the argument.
        /// </summary>
        public IEnumerable<User> GetClients(bool isTemplate)
        {
            return DataContext.UnitOfWork.UserRepository
                .Query(filter: x => x.IsClient == true && x.IsTemplate == isTemplate, includeProperties: r => r.Select(u => u.Role.RoleType))
                .Where(r => r.IsClient == true)
                .ToList()
                .Select(u => Mapper.MapUser(u))
                .ToList();
        }

        /// <summary>
        /// Also keeps only clients whose TerminationDate is on or after the given date. For
        /// example, with terminationDate set to today, a client terminated yesterday is dropped. A
        /// row with no termination date fails the comparison and is dropped too.
        /// </summary>
        public IEnumerable<User> GetClients(bool isTemplate, DateTime terminationDate)
        {
            return DataContext.UnitOfWork.UserRepository
                .Query(filter: x => x.IsClient == true && x.IsTemplate == isTemplate && x.TerminationDate >= terminationDate, includeProperties: r => r.Select(u => u.Role.RoleType))
                .Where(r => r.IsClient == true)
                .ToList()
                .Select(u => Mapper.MapUser(u))
                .ToList();
        }

        /// <summary>
        /// Builds a lightweight list of current, printable clients. Only the needed columns are
        /// projected, then flattened into contract Users with a HasRisks flag that comes from
        /// RiskTracker rather than from the database.
        /// </summary>
        public IEnumerable<User> GetPrintedClients(DateTime? date = default(DateTime?), List<int?> clientIds = null)
        {
            // A missing date (the default argument) becomes today, so the termination filter
            // compares against the current day.
            if (date == default(DateTime?)) date = DateTime.Today;
            // The database filter keeps non-template clients with a real termination date on or
            // after the cut-off and an unset LockDate. It also requires that
            // AdminApprovedInformationSheetId differs from the same row's InformationSheetId, read
            // through a correlated subquery on the user table. Rows are ordered by CreationDate,
            // newest first.
            var clientQuery = DataContext.UnitOfWork.UserRepository
                .Query(filter: x => x.IsClient == true && x.IsTemplate == false && x.TerminationDate != default(DateTime) && x.TerminationDate >= date && x.LockDate == default(DateTime) && x.AdminApprovedInformationSheetId != (from y in DataContext.UnitOfWork.UserRepository.Table where y.Id == x.Id select y.InformationSheetId).FirstOrDefault(), orderBy: r => r.OrderByDescending(u => u.CreationDate))
                .Select(P => new
                {
                    // The projection fetches only these columns instead of whole entities.
                    // Coordinator and lead support worker Ids are cast to int? so that a user
                    // without one yields null instead of failing to materialise a non-nullable
                    // int.
                    Id = P.Id,
                    UserId = P.UserId,
                    FirstName = P.FirstName,
                    LastName = P.LastName,
                    AlsoKnownAs = P.AlsoKnownAs,
                    CompanyName = P.CompanyName,
                    Email = P.Email,
                    WorkEmail = P.WorkEmail,
                    MobilePhone = P.MobilePhone,
                    WorkPhone = P.WorkPhone,
                    CoordinatorId = (int?)P.Coordinator.Id,
                    CoordinatorFirstName = P.Coordinator.FirstName,
                    CoordinatorLastName = P.Coordinator.LastName,
                    LeadSupportWorkerId = (int?)P.LeadSupportWorker.Id,
                    LeadSupportWorkerFirstName = P.LeadSupportWorker.FirstName,
                    LeadSupportWorkerLastName = P.LeadSupportWorker.LastName,
                    RoleValue = P.Role.Value,
                    RoleType = P.Role.RoleType,
                    Rank = P.Role.Rank,
                    AlertNote = P.AlertNote,
                    TerminationDate = P.TerminationDate,
                    EmploymentStartDate = P.EmploymentStartDate,
                    Suburb = P.Suburb,
                    Zone = P.Zone,
                    Province = P.Province,
                    Street = P.Street,
                    FileName = P.FileName,
                    FilePath = P.FilePath,
                    Gender = P.Gender,
                    CreationDate = P.CreationDate,
                    IsClient = P.IsClient == true
                });
            // An optional Id list narrows the query further; Contains becomes an IN clause. For
            // example, clientIds [4, 9] keeps at most those two clients, and an empty list keeps
            // none.
            if (clientIds != null)
            {
                clientQuery = clientQuery.Where(u => (u.IsClient == true) && clientIds.Contains(u.Id));
            }
            // The SQL runs here; everything after this works on the materialised rows.
            var result = clientQuery.ToList();
            // The IsClient test repeats in memory on the projected flag, which the database filter
            // has already set true for every row.
            var clients = (from u in result
                           where u.IsClient
                           select u).ToList();
            // RiskTracker can return several risk entries for the same user, so they are grouped
            // by UserId next.
            var clientsWithRisks = RiskTracker.GetClientsWithRisk();
            // Each risk category is ORed across a user's entries. For example, user 7 with one
            // entry flagging PhysicalHealthRisks and another flagging EmploymentRisks ends with
            // both flags true in a single group.
            var risksByUserId = (from riskClient in clientsWithRisks
                                 group riskClient by riskClient.UserId
                                 into ur
                                 select new
                                 {
                                     UserId = ur.Key,
                                     PhysicalHealthRisks = ur.Any(r => r.PhysicalHealthRisks),
                                     EmotionalBehaviourRisks = ur.Any(r => r.EmotionalBehaviourRisks),
                                     LivingSituationRisks = ur.Any(r => r.LivingSituationRisks),
                                     DailyLivingRisks = ur.Any(r => r.DailyLivingRisks),
                                     EmploymentRisks = ur.Any(r => r.EmploymentRisks),
                                     CommunitySocialRisks = ur.Any(r => r.CommunitySocialRisks),
                                     ChoiceControlRisks = ur.Any(r => r.ChoiceControlRisks),
                                     CulturalRelationshipsRisks = ur.Any(r => r.CulturalRelationshipsRisks)
                                 }).ToList();
            // A user counts as at risk when any of the eight category flags is true. The result is
            // the list of such user Ids.
            var riskClientIds =
                (from r in risksByUserId
                 where r.PhysicalHealthRisks == true || r.EmotionalBehaviourRisks == true || r.LivingSituationRisks == true || r.DailyLivingRisks == true || r.EmploymentRisks == true || r.CommunitySocialRisks == true || r.ChoiceControlRisks == true || r.CulturalRelationshipsRisks == true
                 select r.UserId).Distinct().ToList();

            // Rebuilds contract Users from the flat rows. AlsoKnownAs is placed in LegalName, and
            // the photo, role and address are rebuilt as nested objects.
            return (from u in clients
                    select new User
                    {
                        // A missing coordinator or lead support worker gets int.MinValue as its Id
                        // instead of null. HasRisks is a linear Contains over riskClientIds for
                        // each client.
                        Id = u.Id,
                        UserId = u.UserId,
                        FirstName = u.FirstName,
                        LastName = u.LastName,
                        LegalName = u.AlsoKnownAs,
                        CompanyName = u.CompanyName,
                        Email = u.Email,
                        WorkEmail = u.WorkEmail,
                        MobilePhone = u.MobilePhone,
                        WorkPhone = u.WorkPhone,
                        PhotoId = new PhotoId
                        {
                            UserId = u.Id,
                            FileName = u.FileName,
                            FilePath = u.FilePath
                        },
                        Coordinator = new User
                        {
                            Id = u.CoordinatorId ?? int.MinValue,
                            FirstName = u.CoordinatorFirstName,
                            LastName = u.CoordinatorLastName
                        },
                        LeadSupportWorker = new User
                        {
                            Id = u.LeadSupportWorkerId ?? int.MinValue,
                            FirstName = u.LeadSupportWorkerFirstName,
                            LastName = u.LeadSupportWorkerLastName
                        },
                        Role = new Role
                        {
                            Value = u.RoleValue,
                            RoleType = u.RoleType,
                            Rank = u.Rank
                        },
                        AlertNote = u.AlertNote,
                        TerminationDate = u.TerminationDate,
                        EmploymentStartDate = u.EmploymentStartDate,
                        Address = new Address
                        {
                            Suburb = u.Suburb,
                            Zone = u.Zone,
                            Province = u.Province,
                            Street = u.Street
                        },
                        HasRisks = riskClientIds.Contains(u.Id)
                    }).ToList();
        }

        /// <summary>
        /// Returns current clients that have an alert. A current client passes the IsClient and
        /// HasFlagU(RoleType.Client) checks and has no termination date, DateTime.MinValue, or a
        /// termination date from today on. HasAlert is tested on the mapped User, after mapping.
        /// </summary>
        public IEnumerable<User> GetClientsWithAlerts()
        {
            return
                DataContext.UnitOfWork.UserRepository.Query(u => u.IsClient == true && u.Role.RoleType.HasFlagU(RoleType.Client) &&
                    (u.TerminationDate == null || u.TerminationDate == DateTime.MinValue || u.TerminationDate >= DateTime.Today))
                    .Select(u => Mapper.MapUser(u))
                    .Where(u => u.HasAlert)
                    .ToList();
        }

        /// <summary>
        /// Same current-client filter as GetClientsWithAlerts, but keeps mapped Users whose
        /// HasRisks is true. Here the filter sits in a Where after Query instead of inside it.
        /// </summary>
        public IEnumerable<User> GetClientsWithRisks()
        {
            return
                DataContext.UnitOfWork.UserRepository.Query(filter: u => u.IsClient == true)
                    .Where(u => u.IsClient == true && u.Role.RoleType.HasFlagU(RoleType.Client) &&
                    (u.TerminationDate == null || u.TerminationDate == DateTime.MinValue || u.TerminationDate >= DateTime.Today))
                    .Select(u => Mapper.MapUser(u))
                    .Where(u => u.HasRisks == true)
                    .ToList();
        }

        /// <summary>
        /// RoleType is tested with a bitwise AND, so any user whose role type carries the Client or
        /// Root bit is excluded. For example, a value combining Manager and Client yields a
        /// non-zero AND and is left out. With includeTerminated true, the termination date check is
        /// skipped.
        /// </summary>
        public IEnumerable<User> GetStaffMembers(bool includeTerminated)
        {
            return DataContext.UnitOfWork.UserRepository.Query(filter: null, includeProperties: s => s.Select(u => u.Role.RoleType)).Where(u => (u.Role.RoleType & (RoleType.Client | RoleType.Root)) == 0 &&
                    (includeTerminated || u.TerminationDate == null || u.TerminationDate == DateTime.MinValue || u.TerminationDate >= DateTime.Today))
                    .ToList()
                    .Select(d => Mapper.MapUser(d))
                    .ToList();
        }

        /// <summary>
        /// Maps the team with the given Id and returns its members. The termination filter runs in
        /// memory on the mapped Users. When no team matches, FirstOrDefault gives null and the ?.
        /// makes the method return null instead of an empty list.
        /// </summary>
        public IEnumerable<User> GetTeamStaffMembers(bool includeTerminated, int id)
        {
            return
                DataContext.UnitOfWork.TeamRepository.Query(t => t.Id == id)
                    .Select(Mapper.MapTeam)
                    .Select(p => p.Users)
                    .FirstOrDefault()
                    ?.Where(u => includeTerminated || u.TerminationDate == null || u.TerminationDate == DateTime.MinValue || u.TerminationDate >= DateTime.Today)
                    .ToList();
        }

        /// <summary>
        /// Maps the team with the given Id, passes the mapped teams through Rank2, and orders by
        /// Rank. Nothing is materialised here, so the work runs when the caller enumerates the
        /// result.
        /// </summary>
        public IEnumerable<User> GetTeamUserMappings(bool includeTerminated, int id)
        {
            return
                DataContext.UnitOfWork.TeamRepository.Query(t => t.Id == id)
                    .Select(Mapper.MapTeam)
                    .Rank2()
                    .OrderBy(p => p.Rank);
        }

        /// <summary>
        /// Returns staff users (no Client or Root bit) who belong to the given team or to no team
        /// at all. Terminated users are excluded unless includeTerminated is set. Teams are loaded
        /// eagerly for the Any tests.
        /// </summary>
        public IEnumerable<User> GetTeamAndGeneralStaffMembers(bool includeTerminated, int id)
        {
            // The GroupBy on Id keeps one mapped User per Id, and the result is then sorted by the
            // mapped Rank.
            var result = DataContext.UnitOfWork.UserRepository
                .Query(x =>
                        (includeTerminated || x.TerminationDate == null || x.TerminationDate == DateTime.MinValue || x.TerminationDate >= DateTime.Today) &&
                        (x.Role.RoleType & (RoleType.Client | RoleType.Root)) == 0 &&
                        (x.Team.Any(t => t.Id == id) || !x.Team.Any()),
                    includeProperties: s3 => s3.Select(a => a.Team))
                .ToList()
                .Select(p => Mapper.MapUser(p))
                .GroupBy(s => s.Id)
                .Select(g => g.FirstOrDefault())
                .OrderBy(p => p.Rank)
                .ToList();

            return result;
        }

        /// <summary>
        /// Loads one user and maps its teams. Teams are de-duplicated by Id, keeping the first of
        /// each, and sorted by Rank.
        /// </summary>
        public IEnumerable<Team> GetTeamsByUserId(int userId)
        {
            var user = DataContext.UnitOfWork.UserRepository.Get(p => p.Id == userId);

            return
                user.Team.Select(p => Mapper.MapTeam(p))
                    .GroupBy(s => s.Id)
                    .Select(g => g.FirstOrDefault())
                    .OrderBy(p => p.Rank)
                    .ToList();
        }

        /// <summary>
        /// Returns every staff review with no filter, materialised before mapping.
        /// </summary>
        public IEnumerable<StaffReview> GetStaffReviews()
        {
            return DataContext.UnitOfWork.StaffReviewRepository.Query(null).ToList().Select(Mapper.MapStaffReview).ToList();
        }

        /// <summary>
        /// Retrieves the staff review based on the supplied ID.
        /// </summary>
        /// <param name="id">The ID of the staff review being retrieved.</param>
        /// <returns>The staff review details.</returns>
        public StaffReview GetStaffReview(int id)
        {
            return Mapper.MapStaffReview(DataContext.UnitOfWork.StaffReviewRepository.Get(nok => nok.Id == id));
        }

        /// <summary>
        /// Returns mapped Users, not reviews: the single user with the given Id is passed through
        /// Rank5 and ordered by Rank, both deferred until the caller enumerates.
        /// </summary>
        public IEnumerable<User> GetStaffReviewsByUser(int id)
        {
            return
                    DataContext.UnitOfWork.UserRepository.Query(p => p.Id == id)
                        .Select(u => Mapper.MapUser(u))
                        .Rank5()
                        .OrderBy(p => p.Rank);
        }

        /// <summary>
        /// Each mapped disability is copied into a new Disability carrying only Id, Rank and the
        /// mapped Value as Name, so other mapped fields are dropped. The result is sorted by Rank.
        /// </summary>
        public IEnumerable<Disability> GetDisabilities()
        {
            return
                DataContext.UnitOfWork.CommonRepository.GetDisabilities()
                    .Select(Mapper.MapDisability)
                    .Select(p => new Disability { Id = p.Id, Name = p.Value, Rank = p.Rank })
                    .OrderBy(p => p.Rank)
                    .ToList();
        }

        /// <summary>
        /// Looks the record up by its UserId column, not its own Id. It returns the first mapped
        /// match, or null when the user has none.
        /// </summary>
        public MyUser GetMyUser(int id)
        {
            return DataContext.UnitOfWork.MyUserRepository
                .Query(filter: x => x.UserId == id)
                .ToList()
                .Select(Mapper.MapMyUser)
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns users whose role type is exactly Staff or Manager, apart from the user with the
        /// given Id. Equality is used here, not the bitwise test used elsewhere, so a combined flag
        /// value matches neither.
        /// </summary>
        public IEnumerable<User> GetStaffMembersMyUser(int id)
        {
            return
                DataContext.UnitOfWork.UserRepository.Query(filter: u => u.Role.RoleType == RoleType.Staff || u.Role.RoleType == RoleType.Manager, includeProperties: s => s.Select(u => u.Role.RoleType))
                .Select(u => Mapper.MapUser(u)).Where(u => u.Id != id).ToList();
        }

        /// <summary>
        /// Same query and exclusion as GetStaffMembersMyUser.
        /// </summary>
        public IEnumerable<User> GetMyProgressNoteUsers(int id)
        {
            return
               DataContext.UnitOfWork.UserRepository.Query(filter: u => u.Role.RoleType == RoleType.Staff || u.Role.RoleType == RoleType.Manager, includeProperties: s => s.Select(u => u.Role.RoleType))
               .Select(u => Mapper.MapUser(u)).Where(u => u.Id != id).ToList();
        }

        /// <summary>
        /// Delegates to a new MyStaffUserProvider for each call.
        /// </summary>
        public List<MyStaffUser> GetMyStaff(int id)
        {
            return new MyStaffUserProvider().Get(id);
        }

        /// <summary>
        /// Filters in two stages. The database keeps notes not marked updated and not forwarded,
        /// where a null Forwarded counts as not forwarded. Then the mapped ViewStatus must be
        /// Approved, Forwarded or Viewed.
        /// </summary>
        public List<ProgressNote> GetProgressNotes()
        {
            return DataContext.UnitOfWork.ProgressNoteRepository.Query(filter: u => u.IsUpdated == false && (u.Forwarded == null || u.Forwarded == false), includeProperties: r => r.Select(s => s.User))
                .Select(p => Mapper.MapProgressNote(p))
                .Where(p => p.ViewStatus == ProgressNotesViewStatus.Approved || p.ViewStatus == ProgressNotesViewStatus.Forwarded || p.ViewStatus == ProgressNotesViewStatus.Viewed)
                .ToList();
        }

        /// <summary>
        /// Same two-stage filter as the parameterless overload, plus an exact match on the
        /// ModelProgressNote flag.
        /// </summary>
        public List<ProgressNote> GetProgressNotes(bool modelProgressNote)
        {
            return DataContext.UnitOfWork.ProgressNoteRepository.Query(filter: u => u.IsUpdated == false && (u.Forwarded == null || u.Forwarded == false) && u.ModelProgressNote == modelProgressNote, includeProperties: r => r.Select(s => s.User))
                .Select(p => Mapper.MapProgressNote(p))
                .Where(p => p.ViewStatus == ProgressNotesViewStatus.Approved || p.ViewStatus == ProgressNotesViewStatus.Forwarded || p.ViewStatus == ProgressNotesViewStatus.Viewed)
                .ToList();
        }

        /// <summary>
        /// Ignores the Forwarded flag: every note not marked updated whose mapped ViewStatus is
        /// Approved or Viewed is returned.
        /// </summary>
        public List<ProgressNote> GetApprovedProgressNotes()
        {
            return DataContext.UnitOfWork.ProgressNoteRepository.Query(filter: u => u.IsUpdated == false, includeProperties: r => r.Select(s => s.User))
                .Select(p => Mapper.MapProgressNote(p))
                .Where(p => p.ViewStatus == ProgressNotesViewStatus.Approved || p.ViewStatus == ProgressNotesViewStatus.Viewed)
                .ToList();
        }

        /// <summary>
        /// Keeps only notes with Forwarded true, then those whose mapped ViewStatus is Forwarded or
        /// Viewed.
        /// </summary>
        public List<ProgressNote> GetForwardedProgressNotes()
        {
            return DataContext.UnitOfWork.ProgressNoteRepository.Query(filter: u => u.IsUpdated == false && u.Forwarded == true, includeProperties: r => r.Select(s => s.User))
                .Select(p => Mapper.MapProgressNote(p))
                .Where(p => p.ViewStatus == ProgressNotesViewStatus.Forwarded || p.ViewStatus == ProgressNotesViewStatus.Viewed)
                .ToList();
        }

        /// <summary>
        /// Returns every user whose role type is exactly Manager or Staff.
        /// </summary>
        public List<User> GetMyStaffUsers(int id)
        {
            return DataContext.UnitOfWork.UserRepository.Query(filter: d => d.Role.RoleType == Shared.Enums.Administration.RoleType.Manager || d.Role.RoleType == Shared.Enums.Administration.RoleType.Staff, includeProperties: s => s.Select(u => u.Role.RoleType))
                .Select(u => Mapper.MapUser(u))
                .ToList();
        }

        /// <summary>
        /// Widens the exact role match to Manager, Staff, Coordinator and Root.
        /// </summary>
        public List<User> GetMyStaffUsersAll(int id)
        {
            return DataContext.UnitOfWork.UserRepository.Query(filter: d => d.Role.RoleType == Shared.Enums.Administration.RoleType.Manager || d.Role.RoleType == Shared.Enums.Administration.RoleType.Staff || d.Role.RoleType == Shared.Enums.Administration.RoleType.Coordinator || d.Role.RoleType == Shared.Enums.Administration.RoleType.Root, includeProperties: s => s.Select(u => u.Role.RoleType))
                .Select(u => Mapper.MapUser(u))
                .ToList();
        }

        /// <summary>
        /// Collects the staff on the client's appointments, skipping appointments with DeletedAt
        /// set and staff who are themselves clients. Distinct uses an Id comparer, so three
        /// appointments with staff 12 and one with staff 15 yield two staff members.
        /// </summary>
        public List<MyStaffUser> GetMyAppointmentStaff(int clientId)
        {
            var staff =
                DataContext.UnitOfWork.AppointmentRepository.Query(a => a.Staff.IsClient == false && a.User.Id == clientId && a.DeletedAt == null, includeProperties: p => p.Select(a => a.Staff))
                    .ToList()
                    .Select(a => a.Staff)
                    .Distinct(new EntityEqualityComparer<UserEntity>(u => u.Id));

            // Giving the range variable the explicit type UserEntity makes the query cast each
            // element. Each staff member is wrapped in a MyStaffUser built from its mapped User.
            return
                (from UserEntity user in staff
                 select new MyStaffUser(Mapper.MapUser(user))).ToList();
        }
        #region User Dependent GETS
        /// <summary>
        /// Returns clients whose role type is exactly Client and whose latitude and longitude are
        /// both non-zero, so 0 in either coordinate counts as no location. Mapping through a method
        /// group binds to the in-memory Select, so AsQueryable wraps objects that are already
        /// mapped.
        /// </summary>
        public IQueryable<ClientLocationItem> GetClientLocations()
        {
            return DataContext.UnitOfWork.UserRepository.Query(
                filter: s => s.IsClient == true && s.Role.RoleType == RoleType.Client && s.LocationLatitude != 0 && s.LocationLongitude != 0,
                includeProperties: insert => insert.Select(sr => sr.Role.RoleType))
                .Select(Mapper.MapClientLocations)
                .AsQueryable();
        }

        /// <summary>
        /// Disabilities linked to the user with the given Id, mapped lazily when the caller
        /// enumerates.
        /// </summary>
        public IEnumerable<Disability> GetDisabilitiesByClientId(int id)
        {
            return
                DataContext.UnitOfWork.DisabilityRepository.Query(filter: d => d.Users.Any(r => r.Id == id))
                .Select(Mapper.MapDisability);
        }

        /// <summary>
        /// Every user audit row, unfiltered and unordered, mapped lazily on enumeration.
        /// </summary>
        public IEnumerable<Audit> GetUserAuditItems()
        {
            return DataContext.UnitOfWork.UserAuditRepository.Query(null).Select(Mapper.MapAudit);
        }

        /// <summary>
        /// Every NDIS audit row, mapped the same lazy way.
        /// </summary>
        public IEnumerable<Audit> GetNdisAuditItems()
        {
            return DataContext.UnitOfWork.NdisAuditRepository.Query(null).Select(Mapper.MapAudit);
        }

        /// <summary>
        /// Every shift log audit row, mapped the same lazy way.
        /// </summary>
        public IEnumerable<Audit> GetShiftLogAuditItems()
        {
            return DataContext.UnitOfWork.ShiftLogAuditRepository.Query(null).Select(Mapper.MapAudit);
        }

        /// <summary>
        /// Decides between two branches by checking whether any Id appears both below and above the
        /// given user in the two provider results. The list returned comes from a fresh
        /// UserManagerProvider call for the same Id.
        /// </summary>
        public IEnumerable<User> GetUserManagers(int id)
        {
            var doesMatch = false;

            // A null from either provider becomes an empty list, so the LINQ below never runs over
            // null.
            var upper = new UserManagerProvider().Get(id) ?? new List<User>();
            var lower = new UserLowerManagerProvider().Get(id) ?? new List<Tuple<User, int?, int?>>();

            // Keeps tuples whose Item2 equals the given Id and takes their non-null Item3. With id
            // 5, tuples (u, 5, 8), (u, 5, null) and (u, 6, 9) give [8].
            var lowerUsers = (from u in lower where (u.Item2.HasValue && u.Item2.Value == id) && u.Item3.HasValue select u.Item3.Value).ToList();

            // Takes the upper-level Ids, leaving out the given user's own Id.
            var upperUsers = (from u in upper where u.Id != id select u.Id).ToList();

            // doesMatch becomes true when the lists share an Id. For example, lowerUsers [8] and
            // upperUsers [3, 8] share 8.
            var intersection = lowerUsers.Intersect(upperUsers);

            if (intersection != null && intersection.Any())
            {
                doesMatch = true;
            }

            /*
            This section adds any custom users that do not have an account manger (manager role) and are not really connected at all. See Bug: 1399
            */
            if (doesMatch)
            {
                // Loads every non-client user. The HashSet below collapses duplicates by Id
                // through the comparer.
                var users = DataContext.UnitOfWork.UserRepository.Query(filter: u => u.IsClient == false).ToList();

                EntityEqualityComparer<UserEntity> equalityComparer = new EntityEqualityComparer<UserEntity>(u => u.Id);

                HashSet<UserEntity> hashed = new HashSet<UserEntity>(users, equalityComparer);

                // Collects the ManagerIds above zero; the lifted comparison drops null ones.
                List<int?> exists = (from u in hashed where u.ManagerId > 0 select u.ManagerId).ToList();

                // For CustomStaff users, a ManagerId of 0 is set to the given Id. Otherwise the Id
                // is set only when the user's own Id appears among the collected ManagerIds, which
                // covers a null ManagerId as well.
                foreach (var item in hashed.Where(u => u.Role.RoleType == RoleType.CustomStaff))
                {
                    if (item.ManagerId == 0)
                    {
                        item.ManagerId = id;
                    }
                    else
                    {
                        if (exists.Contains(item.Id))
                        {
                            item.ManagerId = id;
                        }
                    }
                }
            }
            else
            {
                // Loads clients whose lead support worker is the given user. This set uses the
                // default equality of UserEntity instead of the Id comparer.
                var users = DataContext.UnitOfWork.UserRepository.Query(filter: u => u.LeadSupportWorkerId == id && u.IsClient == true).ToList();

                var hashed = new HashSet<UserEntity>(users);

                List<int?> exists = (from u in hashed where u.LeadSupportWorkerId > 0 select u.LeadSupportWorkerId).ToList();

                // For Client-role users, LeadSupportWorkerId follows the same rule as ManagerId
                // above: 0 is replaced, otherwise it is replaced only when the user's own Id is
                // listed.
                foreach (var item in hashed.Where(u => u.Role.RoleType == RoleType.Client))
                {
                    if (item.LeadSupportWorkerId == 0)
                    {
                        item.LeadSupportWorkerId = id;
                    }
                    else
                    {
                        if (exists.Contains(item.Id))
                        {
                            item.LeadSupportWorkerId = id;
                        }
                    }

                    // A coordinator Id of 0 or null is replaced by Contant.IdForAnonymous.
                    if (item.CoordinatorId == 0 || item.CoordinatorId == null)
                    {
                        item.CoordinatorId = Contant.IdForAnonymous;
                    }
                }
            }

            return new UserManagerProvider().Get(id);
        }

        /// <summary>
        /// Delegates to a new UserDependentProvider for each call.
        /// </summary>
        public IEnumerable<User> GetUserDependents(int id)
        {
            return new UserDependentProvider().Get(id);
        }

        /// <summary>
        /// Takes the first next-of-kin row linked to the client. When there is none, FirstOrDefault
        /// passes null to MapNextOfKin.
        /// </summary>
        public NextOfKin GetNextOfKin(int clientid)
        {
            var nok = DataContext.UnitOfWork.NextOfKinRepository.Query(filter: u => u.User.Id == clientid);

            return Mapper.MapNextOfKin(nok.FirstOrDefault());
        }

        /// <summary>
        /// Follows the same first-row-or-null pattern as GetNextOfKin, for the client's no-consent
        /// record.
        /// </summary>
        public NoConsent GetNoConsentByClient(int id)
        {
            var nok = DataContext.UnitOfWork.NoConsentRepository.Query(u => u.User.Id == id);

            return Mapper.MapNoConsent(nok.FirstOrDefault());
        }

        /// <summary>
        /// Same pattern, for the client's media consent record.
        /// </summary>
        public MediaConsent GetMediaConsentByClient(int id)
        {
            var nok = DataContext.UnitOfWork.MediaConsentRepository.Query(u => u.User.Id == id);

            return Mapper.MapMediaConsent(nok.FirstOrDefault());
        }

        /// <summary>
        /// Same pattern, for the client's Raldalio consent record.
        /// </summary>
        public RaldalioConsent GetRaldalioConsentByClient(int id)
        {
            var nok = DataContext.UnitOfWork.RaldalioConsentRepository.Query(u => u.User.Id == id);

            return Mapper.MapRaldalioConsent(nok.FirstOrDefault());
        }

        /// <summary>
        /// Every ethnicity, materialised before mapping.
        /// </summary>
        public IEnumerable<Ethnicity> GetEthnicity()
        {
            return DataContext.UnitOfWork.EthnicityRepository
                .Query(filter: null)
                .ToList()
                .Select(Mapper.MapEthnicity)
                .ToList();
        }

        /// <summary>
        /// The method-group Select runs in memory, so sorting by the mapped Value happens after
        /// mapping, not in SQL.
        /// </summary>
        public IEnumerable<Languages> GetLanguages()
        {
            return DataContext.UnitOfWork.LanguageRepository.Query()
                .Select(Mapper.MapLanguage)
                .OrderBy(p => p.Value)
                .ToList();
        }

        /// <summary>
        /// Matches ethnicities through their Languages collection, keeping any ethnicity with a
        /// language linked to the given user.
        /// </summary>
        public IEnumerable<Ethnicity> GetEthnicityByClientId(int id)
        {
            return
                DataContext.UnitOfWork.EthnicityRepository.Query(
                    s => s.Languages.Any(d => d.User.Id == id))
                    .Select(Mapper.MapEthnicity)
                    .ToList();
        }

        /// <summary>
        /// Languages whose Users collection contains the given user Id.
        /// </summary>
        public IEnumerable<Languages> GetLanguageByClientId(int id)
        {
            return
                DataContext.UnitOfWork.LanguageRepository.Query(
                    s => s.Users.Any(d => d.Id == id))
                    .Select(Mapper.MapLanguage)
                    .ToList();
        }

        /// <summary>
        /// Replaces users' language links with the incoming items. Items already linked to the same
        /// user under the same name are skipped. Each remaining item unlinks the user's current
        /// languages and is added as a new language row, and a single Save at the end commits them.
        /// </summary>
        public void UpdateLanguages(IEnumerable<Languages> languages)
        {
            // Finds the ids of existing language rows already linked to an incoming item's user
            // under the same name, ignoring case. Because languages is an in-memory sequence, this
            // join runs in memory and reads the language table once for each incoming item. Items
            // with a user Id of 0 or less never match.
            List<int> indexes = (from language in languages
                                 from item in DataContext.UnitOfWork.LanguageRepository.Table
                                 where language.User.Id > 0 && item.Users.Select(s => s.Id).Contains(language.User.Id) && language.Value.Equals(item.Language, StringComparison.OrdinalIgnoreCase)
                                 select item.Id).Distinct().ToList();

            // Drops incoming items whose own Id is among those matches, except items with a user
            // Id of 0. For example, existing row 14 "English" linked to user 3 drops an incoming
            // {Id 14, "english", user 3}, while {Id 0, "French", user 3} stays.
            languages = languages.Where(a => !indexes.Contains(a.Id) || a.User.Id == 0);

            // Mapping is deferred, so each pass of the loop maps a fresh entity.
            var entities = languages.Select(Mapper.MapLanguage);

            foreach (var ethnicityEntity in entities)
            {
                // Collects the Ids of every language row currently linked to the first user on the
                // mapped entity.
                IEnumerable<int> itemIndexes = from item in DataContext.UnitOfWork.LanguageRepository.Table
                                               where item.Users.Select(s => s.Id).Contains(ethnicityEntity.Users.FirstOrDefault().Id)
                                               select item.Id;

                // Copying into a List runs the Id query once, so the next query filters by a fixed
                // set of Ids.
                var items = new List<int>(itemIndexes);

                IEnumerable<LanguageEntity> remove = from item in DataContext.UnitOfWork.LanguageRepository.Table
                                                     where items.Contains(item.Id)
                                                     select item;

                // Loads the tracked user whose links are about to change.
                UserEntity user = DataContext.UnitOfWork.UserRepository.Get(filter: u => u.Id == ethnicityEntity.Users.FirstOrDefault().Id);

                // ToList runs the lookup once before the user's Languages collection starts
                // changing. Each matching row is then unlinked from the user.
                foreach (var remember in remove.ToList())
                {
                    user.Languages.Remove(remember);
                }

                // Swapping the mapped user for the tracked one makes the new language link to the
                // existing user row. Otherwise Entity Framework would add the untracked user
                // object along with the new language.
                ethnicityEntity.Users[0] = user;

                // Every surviving incoming item becomes a new language row; no existing row is
                // updated in place.
                DataContext.UnitOfWork.LanguageRepository.Table.Add(ethnicityEntity);
            }
            DataContext.UnitOfWork.Save();
        }

        /// <summary>
        /// Follows the same steps as UpdateLanguages, for ethnicities: matching items are skipped,
        /// the rest are added as new rows, and one Save runs at the end.
        /// </summary>
        public void UpdateEthnicity(IEnumerable<Ethnicity> ethnicity)
        {
            // Looks for existing ethnicity rows linked to an incoming item's user under the same
            // name, ignoring case. This join also runs in memory, once per incoming item.
            List<int> indexes = (from e in ethnicity
                                 from item in DataContext.UnitOfWork.EthnicityRepository.Table
                                 where e.User.Id > 0 && item.Users.Select(s => s.Id).Contains(e.User.Id) && e.Value.Equals(item.Ethnicity, StringComparison.OrdinalIgnoreCase)
                                 select item.Id).Distinct().ToList();

            // Drops incoming items whose Id matches an existing linked row, unless their user Id
            // is 0.
            ethnicity = ethnicity.Where(a => !indexes.Contains(a.Id) || a.User.Id == 0);

            var entities = ethnicity.Select(Mapper.MapEthnicity);

            foreach (var ethnicityEntity in entities)
            {
                // Collects the Ids of ethnicity rows linked to the first user on the mapped
                // entity. The List copy runs that query once.
                IEnumerable<int> itemIndexes = from item in DataContext.UnitOfWork.EthnicityRepository.Table
                                               where item.Users.Select(s => s.Id).Contains(ethnicityEntity.Users.FirstOrDefault().Id)
                                               select item.Id;

                var items = new List<int>(itemIndexes);

                IEnumerable<EthnicityEntity> remove = from item in DataContext.UnitOfWork.EthnicityRepository.Table
                                                      where items.Contains(item.EthnicityId)
                                                      select item;

                foreach (var remember in remove)
                {
                    ethnicityEntity.Users[0].Ethnicity.Remove(remember);
                }

                // The mapped user stub is replaced by the tracked user row before the new
                // ethnicity is added. This keeps the link on the existing user instead of a new
                // one.
                UserEntity user = DataContext.UnitOfWork.UserRepository.Get(filter: u => u.Id == ethnicityEntity.Users[0].Id);

                ethnicityEntity.Users[0] = user;

                DataContext.UnitOfWork.EthnicityRepository.Table.Add(ethnicityEntity);
            }
            DataContext.UnitOfWork.Save();
        }

        /// <summary>
        /// Loads taxi information with its company included, keeps rows for the given user, and
        /// maps them lazily.
        /// </summary>
        public IEnumerable<TaxiInformation> GetTaxiInformation(int id)
        {
            return
                DataContext.UnitOfWork.TaxiInformationRepository.Query(filter: null, includeProperties: r => r.Select(s => s.TaxiCompany))
                .Where(u => u.UserId == id)
                .Select(Mapper.MapTaxiInformation);
        }

        /// <summary>
        /// Every taxi company, mapped.
        /// </summary>
        public IEnumerable<TaxiCompany> GetTaxiCompanies()
        {
            return
                DataContext.UnitOfWork.TaxiCompanyRepository.Query(filter: null)
                .Select(Mapper.MapTaxiCompany)
                .ToList();
        }

        /// <summary>
        /// Teams ordered by Rank in the query, with TeamType loaded eagerly, then mapped lazily.
        /// </summary>
        public IEnumerable<Team> GetTeams()
        {
            return
                DataContext.UnitOfWork.TeamRepository.Query(null, q => q.OrderBy(c => c.Rank), c => c.Select(r => r.TeamType))
                .ToList()
                .Select(Mapper.MapTeam);
        }

        /// <summary>
        /// Every team type, materialised before mapping.
        /// </summary>
        public IEnumerable<TeamType> GetTeamTypes()
        {
            return
                DataContext.UnitOfWork.TeamTypeRepository.Query()
                .ToList()
                .Select(Mapper.MapTeamType);
        }
        #endregion

        /// <summary>
        /// Creates or updates a user and can store an uploaded photo. Clients copy a wide set of
        /// profile, address, coordinator, lead support worker and disability fields. Non-clients
        /// update only role, manager and a few account fields. Any exception detaches the mapped
        /// entity and is rethrown as a FaultException with only the message.
        /// </summary>
        public User SaveUser(User user, ImageFileInfo imageFileInfo = null)
        {
            RoleEntity role;

            // Loads every disability row into the context before the user is mapped.
            DataContext.UnitOfWork.DisabilityRepository.Table.Load();

            // A missing coordinator becomes an empty User with default values. The client update
            // path then sees its Id of 0 and clears the stored coordinator.
            user.Coordinator = user.Coordinator ?? new User();

            UserEntity entity = Mapper.MapUser(user, false, false);

            Mapper.MapUserReverse(entity, user);

            // IsClient is nullable, so only true takes the client path; null or false go to the
            // non-client path.
            if (entity.IsClient == true)
            {
                try
                {
                    // An Id of 0 or less means a new client. Save must run before the photo upload
                    // because PhotoIdUpdate names the client's folder after the generated Id.
                    if (entity.Id <= 0)
                    {
                        entity.CreationDate = DateTime.Now;
                        UserEntity result = DataContext.UnitOfWork.UserRepository.Insert(entity);
                        DataContext.UnitOfWork.Save();

                        if (imageFileInfo != null)
                        {
                            PhotoIdUpdate(imageFileInfo, result.Id, result);
                        }

                        return Mapper.MapUser(result, null, false, true, false);
                    }
                    else
                    {
                        // Fields are copied onto the tracked row one at a time, so any column not
                        // listed keeps its stored value.
                        var value = DataContext.UnitOfWork.UserRepository.Get(filter: u => u.Id == entity.Id);

                        value.UserId = entity.UserId;
                        value.Avatar = entity.Avatar;
                        value.FirstName = entity.FirstName;
                        value.LastName = entity.LastName;
                        value.AlsoKnownAs = entity.AlsoKnownAs;
                        value.CompanyName = entity.CompanyName;
                        value.Email = entity.Email;
                        value.WorkEmail = entity.WorkEmail;
                        value.MobilePhone = entity.MobilePhone;
                        value.WorkPhone = entity.WorkPhone;
                        value.Suburb = entity.Suburb;
                        value.Street = entity.Street;
                        value.Zone = entity.Zone;
                        value.Province = entity.Province;
                        value.City = entity.City;
                        value.PostalCode = entity.PostalCode;
                        value.Ndis = entity.Ndis;
                        value.AlertNote = entity.AlertNote;
                        value.Birthday = entity.Birthday;
                        value.DateOfBirth = entity.DateOfBirth;
                        value.Gender = entity.Gender;
                        value.Fullname = entity.Fullname;
                        value.LandlineNumber = entity.LandlineNumber;
                        value.LocationLatitude = entity.LocationLatitude;
                        value.LocationLongitude = entity.LocationLongitude;

                        // The stored coordinator is replaced only by one with a non-zero Id;
                        // otherwise the link is cleared. For example, the empty placeholder from
                        // above, with Id 0, removes the current coordinator.
                        if (entity.Coordinator != null && entity.Coordinator.Id != 0)
                        {
                            value.Coordinator = entity.Coordinator;
                        }
                        else
                        {
                            value.Coordinator = null;
                        }

                        // The lead support worker follows the same rule, so a null or zero-Id
                        // value clears the stored one.
                        if (entity.LeadSupportWorker != null && entity.LeadSupportWorker.Id != 0)
                        {
                            value.LeadSupportWorker = entity.LeadSupportWorker;
                        }
                        else
                        {
                            value.LeadSupportWorker = null;
                        }

                        value.PrimaryDiagnosis = entity.PrimaryDiagnosis;

                        // Get user current disabilities
                        var disabilities = (from u in DataContext.UnitOfWork.UserRepository.Table where u.Id == value.Id select u.Disabilities.AsEnumerable())
                            .FirstOrDefault();

                        // Clear existing ones.
                        if (disabilities != null)
                            value.Disabilities.Clear();

                        // Add the newly selected ones.
                        foreach (var disability in entity.Disabilities)
                        {
                            // Each selected disability is swapped for the tracked row with the
                            // same Id. The link then points at the existing disability instead of
                            // a copy built by the mapper.
                            var disabilityEntity = DataContext.UnitOfWork.DisabilityRepository.Get(d => d.Id == disability.Id);

                            value.Disabilities.Add(disabilityEntity);
                        }

                        // Add new Role FK
                        value.Role = entity.Role;

                        // With a photo, PhotoIdUpdate saves the image first. The user is then
                        // remapped so its PhotoId carries the new file name and path.
                        if (imageFileInfo != null)
                        {
                            if (imageFileInfo != null)
                            {
                                PhotoIdUpdate(imageFileInfo, entity.Id, value);
                            }

                            User users = Mapper.MapUser(value, null, false, true, false);

                            var myUser = DataContext.UnitOfWork.MyUserRepository
                                .Get(filter: x => x.UserId == users.Id);

                            // A linked MyUser record, when one exists, gets the same photo name
                            // and path so the two stay in step.
                            if (myUser != null)
                            {
                                myUser.PhotoId.FileName = users.PhotoId.FileName;
                                myUser.PhotoId.FilePath = users.PhotoId.FilePath;
                            }

                            // The role is reloaded by Id so the saved user refers to the tracked
                            // role row instead of the mapped copy assigned above.
                            role = DataContext.UnitOfWork.RoleRepository.Get(filter: r => r.Id == value.Role.Id);

                            value.Role = role;

                            DataContext.UnitOfWork.UserRepository.Update(value);

                            DataContext.UnitOfWork.Save();
                        }
                        else
                        {
                            // Without a photo, the same role reload is followed by a single Update
                            // and Save.
                            role = DataContext.UnitOfWork.RoleRepository.Get(filter: r => r.Id == value.Role.Id);

                            value.Role = role;

                            DataContext.UnitOfWork.UserRepository.Update(value);
                            DataContext.UnitOfWork.Save();
                        }

                        // The user is read again after saving and mapped for the return value.
                        var user2 = DataContext.UnitOfWork.UserRepository.Get(filter: u => u.Id == value.Id);

                        return Mapper.MapUser(user2, null, false, true, false);
                    }
                }
                catch (Exception ex)
                {
                    // Detaching the mapped entity stops the shared context from tracking it, so a
                    // later Save does not try to write it again.
                    DataContext.UnitOfWork.UserRepository.Context.Entry(entity).State = System.Data.Entity.EntityState.Detached;

                    // FaultException carries only the message text to the WCF caller; the stack
                    // trace and inner exception are not sent.
                    throw new FaultException(ex.Message);
                }
            }
            else
            {
                try
                {
                    if (entity.Id <= 0)
                    {
                        // A new non-client gets the role loaded by the Id it was mapped with.
                        role = DataContext.UnitOfWork.RoleRepository.Get(filter: r => r.Id == entity.Role.Id);

                        entity.Role = role;
                        /*
                         If the user set a manager, we need to try to find existing manager otherwise the manager
                         will be flagged as new and an additional duplicate manager would be created
                        */
                        if (entity.Manager != null)
                        {
                            UserEntity manager =
                                DataContext.UnitOfWork.UserRepository.GetUserByIdAndFirstName(entity.Manager.Id,
                                    entity.Manager.FirstName);
                            entity.Manager = manager;
                        }

                        // Insert and Save come before the photo upload, which needs the new Id for
                        // the folder name.
                        var result = DataContext.UnitOfWork.UserRepository.Insert(entity);

                        DataContext.UnitOfWork.Save();

                        if (imageFileInfo != null)
                        {
                            PhotoIdUpdate(imageFileInfo, result.Id, entity);
                        }

                        return Mapper.MapUser(result, null, false, false, false);
                    }

                    // Existing non-client: the stored row is loaded for the updates below.
                    var value = DataContext.UnitOfWork.UserRepository.Get(filter: u => u.Id == entity.Id);

                    // Both branches load the role whose Id equals entity.Role.Id, because when the
                    // Ids are equal the stored role has that same Id.
                    if (entity.Role.Id == value.Role.Id)
                    {
                        role = DataContext.UnitOfWork.RoleRepository.Get(filter: r => r.Id == value.Role.Id);
                    }
                    else
                    {
                        role = DataContext.UnitOfWork.RoleRepository.Get(filter: r => r.Id == entity.Role.Id);
                    }

                    entity.Role = role;

                    // This branch depends on the stored role, not the incoming one, and runs only
                    // when both the incoming and the stored user have a manager.
                    if (value.Role.RoleType == RoleType.Manager)
                    {
                        /*
                         We want to preserve the hierarchy if someone modifies a manager's name
                        */
                        if (entity.Manager != null && value.Manager != null)
                        {
                            // The manager is matched on both Id and first name. Both the mapped
                            // entity and the stored row end up pointing at the manager found.
                            UserEntity manager =
                                DataContext.UnitOfWork.UserRepository.GetUserByIdAndFirstName(entity.Manager.Id,
                                    entity.Manager.FirstName);
                            entity.Manager = manager;

                            /*
                             If the current user we are about to save has a manager, save the details as current
                            */
                            var currentManager = DataContext.UnitOfWork.UserRepository.Get(filter: s => s.Id == value.Manager.Id);

                            currentManager.UserId = value.Manager.UserId;
                            currentManager.Avatar = value.Manager.Avatar;
                            currentManager.FirstName = value.Manager.FirstName;
                            currentManager.LastName = value.Manager.LastName;
                            currentManager.AlsoKnownAs = value.Manager.AlsoKnownAs;
                            currentManager.CompanyName = value.Manager.CompanyName;
                            currentManager.Email = value.Manager.Email;
                            currentManager.WorkEmail = value.Manager.WorkEmail;
                            currentManager.MobilePhone = value.Manager.MobilePhone;
                            currentManager.WorkPhone = value.Manager.WorkPhone;
                            currentManager.Suburb = value.Manager.Suburb;
                            currentManager.Street = value.Manager.Street;
                            currentManager.Zone = value.Manager.Zone;
                            currentManager.Province = value.Manager.Province;
                            currentManager.AlertNote = value.Manager.AlertNote;
                            currentManager.Birthday = value.Manager.Birthday;
                            currentManager.DateOfBirth = value.Manager.DateOfBirth;
                            currentManager.Gender = value.Manager.Gender;
                            currentManager.Fullname = value.Manager.Fullname;
                            currentManager.LandlineNumber = value.Manager.LandlineNumber;
                            currentManager.PrimaryDiagnosis = value.Manager.PrimaryDiagnosis;

                            DataContext.UnitOfWork.UserRepository.Update(currentManager);

                            value.Manager = manager;
                        }
                    }
                    // The stored role decides this branch too. A user moving from Staff to Manager
                    // takes the Staff branch on this save. Any incoming manager is resolved and
                    // set on the stored row.
                    if (value.Role.RoleType == Shared.Enums.Administration.RoleType.Staff)
                    {
                        if (entity.Manager != null)
                        {
                            UserEntity manager =
                            DataContext.UnitOfWork.UserRepository.GetUserByIdAndFirstName(entity.Manager.Id,
                                entity.Manager.FirstName);
                            entity.Manager = manager;
                            value.Manager = manager;
                        }
                    }

                    // Only role, UserId, both emails, Fullname, Sec5Amount and Active are copied
                    // for non-clients. Names, phones and address on the stored row are left as
                    // they were.
                    value.Role = role;
                    value.UserId = entity.UserId;
                    value.Email = entity.Email;
                    value.WorkEmail = entity.WorkEmail;
                    value.Fullname = entity.Fullname;
                    value.Sec5Amount = entity.Sec5Amount;
                    value.Active = entity.Active;

                    // Save runs before the photo upload; PhotoIdUpdate then saves again on its
                    // own.
                    DataContext.UnitOfWork.UserRepository.Update(value);

                    DataContext.UnitOfWork.Save();

                    if (imageFileInfo != null)
                    {
                        PhotoIdUpdate(imageFileInfo, entity.Id, value);
                    }

                    User users = Mapper.MapUser(value, null, false, false);

                    // A linked MyUser record, when present, gets the same name, emails, Sec5Amount
                    // and Active values as the user.
                    var myUser = DataContext.UnitOfWork.MyUserRepository.Get(filter: x => x.UserId == users.Id);

                    if (myUser != null)
                    {
                        myUser.Fullname = entity.Fullname;
                        myUser.UserEmail = entity.Email;
                        myUser.UserWorkEmail = entity.WorkEmail;
                        myUser.Sec5Amount = entity.Sec5Amount;
                        myUser.Active = entity.Active;
                    }

                    // The second Save commits the MyUser changes made above on its tracked row.
                    DataContext.UnitOfWork.UserRepository.Update(value);

                    DataContext.UnitOfWork.Save();

                    // The user is re-read after saving and mapped for the return value.
                    var user2 = DataContext.UnitOfWork.UserRepository.Get(filter: u => u.Id == value.Id);

                    return Mapper.MapUser(user2, null, false, false, false);
                }
                catch (Exception ex)
                {
                    // Same failure handling as the client path: detach the mapped entity and
                    // return only the message.
                    DataContext.UnitOfWork.UserRepository.Context.Entry(entity).State = System.Data.Entity.EntityState.Detached;
                    throw new FaultException(ex.Message);
                }
            }
        }

        /// <summary>
        /// Follows the non-client steps of SaveUser for any user, whatever its IsClient flag. There
        /// is no photo handling and no Staff manager branch. For an existing user, only UserId,
        /// emails, Fullname, Sec5Amount and Active are copied onto the stored row.
        /// </summary>
        public User UpdateUserEmailAddress(User user)
        {
            RoleEntity role;

            // Runs the same preparation as SaveUser: disabilities are loaded, a missing
            // coordinator becomes an empty User, and the contract is mapped to an entity.
            DataContext.UnitOfWork.DisabilityRepository.Table.Load();

            user.Coordinator = user.Coordinator ?? new User();
            UserEntity entity = Mapper.MapUser(user, false, false);

            Mapper.MapUserReverse(entity, user);

            try
            {
                // An Id of 0 or less inserts a new user, with its role loaded by Id and its
                // manager resolved, then returns the saved user mapped.
                if (entity.Id <= 0)
                {
                    role = DataContext.UnitOfWork.RoleRepository.Get(filter: r => r.Id == entity.Role.Id);

                    entity.Role = role;
                    /*
                     If the user set a manager, we need to try to find existing manager otherwise the manager
                     will be flagged as new and an additional duplicate manager would be created
                    */
                    if (entity.Manager != null)
                    {
                        UserEntity manager =
                            DataContext.UnitOfWork.UserRepository.GetUserByIdAndFirstName(entity.Manager.Id,
                                entity.Manager.FirstName);
                        entity.Manager = manager;
                    }

                    var result = DataContext.UnitOfWork.UserRepository.Insert(entity);

                    DataContext.UnitOfWork.Save();

                    return Mapper.MapUser(result, null, false, false, false);
                }

                // Existing user: the stored row is loaded and the role is looked up by the
                // incoming role Id.
                var value = DataContext.UnitOfWork.UserRepository.Get(filter: u => u.Id == entity.Id);

                if (entity.Role.Id == value.Role.Id)
                {
                    role = DataContext.UnitOfWork.RoleRepository.Get(filter: r => r.Id == value.Role.Id);
                }
                else
                {
                    role = DataContext.UnitOfWork.RoleRepository.Get(filter: r => r.Id == entity.Role.Id);
                }

                entity.Role = role;

                if (value.Role.RoleType == RoleType.Manager)
                {
                    /*
                     We want to preserve the hierarchy if someone modifies a manager's name
                    */
                    if (entity.Manager != null && value.Manager != null)
                    {
                        UserEntity manager =
                            DataContext.UnitOfWork.UserRepository.GetUserByIdAndFirstName(entity.Manager.Id,
                                entity.Manager.FirstName);
                        entity.Manager = manager;

                        /*
                         If the current user we are about to save has a manager, save the details as current
                        */
                        var currentManager = DataContext.UnitOfWork.UserRepository.Get(filter: s => s.Id == value.Manager.Id);

                        currentManager.UserId = value.Manager.UserId;
                        currentManager.Avatar = value.Manager.Avatar;
                        currentManager.FirstName = value.Manager.FirstName;
                        currentManager.LastName = value.Manager.LastName;
                        currentManager.AlsoKnownAs = value.Manager.AlsoKnownAs;
                        currentManager.CompanyName = value.Manager.CompanyName;
                        currentManager.Email = value.Manager.Email;
                        currentManager.WorkEmail = value.Manager.WorkEmail;
                        currentManager.MobilePhone = value.Manager.MobilePhone;
                        currentManager.WorkPhone = value.Manager.WorkPhone;
                        currentManager.Suburb = value.Manager.Suburb;
                        currentManager.Street = value.Manager.Street;
                        currentManager.Zone = value.Manager.Zone;
                        currentManager.Province = value.Manager.Province;
                        currentManager.AlertNote = value.Manager.AlertNote;
                        currentManager.Birthday = value.Manager.Birthday;
                        currentManager.DateOfBirth = value.Manager.DateOfBirth;
                        currentManager.Gender = value.Manager.Gender;
                        currentManager.Fullname = value.Manager.Fullname;
                        currentManager.LandlineNumber = value.Manager.LandlineNumber;
                        currentManager.PrimaryDiagnosis = value.Manager.PrimaryDiagnosis;

                        DataContext.UnitOfWork.UserRepository.Update(currentManager);
                    }
                }

                // These are the only fields this method writes onto the stored user row.
                value.UserId = entity.UserId;
                value.Email = entity.Email;
                value.WorkEmail = entity.WorkEmail;
                value.Fullname = entity.Fullname;
                value.Sec5Amount = entity.Sec5Amount;
                value.Active = entity.Active;

                DataContext.UnitOfWork.UserRepository.Update(value);

                DataContext.UnitOfWork.Save();

                User users = Mapper.MapUser(value, null, false, false);

                // A linked MyUser record, when present, gets the same account fields so both
                // records match.
                var myUser = DataContext.UnitOfWork.MyUserRepository.Get(filter: x => x.UserId == users.Id);

                if (myUser != null)
                {
                    myUser.Fullname = entity.Fullname;
                    myUser.UserEmail = entity.Email;
                    myUser.UserWorkEmail = entity.WorkEmail;
                    myUser.Sec5Amount = entity.Sec5Amount;
                    myUser.Active = entity.Active;
                }

                // The second Save commits the MyUser changes before the user is re-read for the
                // return value.
                DataContext.UnitOfWork.UserRepository.Update(value);

                DataContext.UnitOfWork.Save();

                var user2 = DataContext.UnitOfWork.UserRepository.Get(filter: u => u.Id == value.Id);
                return Mapper.MapUser(user2, null, false, false, false);
            }
            catch (Exception ex)
            {
                // On failure the mapped entity is detached and the message is returned to the
                // caller as a FaultException.
                DataContext.UnitOfWork.UserRepository.Context.Entry(entity).State = System.Data.Entity.EntityState.Detached;
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Adds or updates a progress note and reports whether Save affected any rows. A missing
        /// coordinator on the note is replaced by an empty User before mapping.
        /// </summary>
        public bool SaveProgressNote(ProgressNote progressNote)
        {
            DataContext.UnitOfWork.DisabilityRepository.Table.Load();

            progressNote.Note.Coordinator = progressNote.Note.Coordinator ?? new User();

            ProgressNoteEntity entity = Mapper.MapProgressNote(progressNote);

            Mapper.MapProgressNoteReverse(entity, progressNote);

            // An Id of 0 or less adds the mapped note as a new row.
            if (entity.Id <= 0)
            {
                DataContext.UnitOfWork.ProgressNoteRepository.Table.Add(entity);
            }
            else
            {
                // Otherwise the tracked note is loaded and MapProgressNoteReverse writes the
                // contract's values onto it before Update.
                ProgressNoteEntity value = DataContext.UnitOfWork.ProgressNoteRepository.Get(filter: u => u.Id == entity.Id);

                value = Mapper.MapProgressNoteReverse(value, progressNote);

                DataContext.UnitOfWork.ProgressNoteRepository.Update(value);
            }

            int rows = DataContext.UnitOfWork.Save();

            // Returns true when Save reports at least one affected row, and false for zero.
            return rows > 0;
        }

        /// <summary>
        /// Adds or updates a staff review and reports whether any rows changed. On update, Owner is
        /// not among the copied fields, so a review's owner stays the one it had.
        /// </summary>
        public bool SaveStaffReview(StaffReview staffreview)
        {
            StaffReviewEntity entity = Mapper.MapStaffReview(staffreview);

            if (entity.Id <= 0)
            {
                // An Id of 0 or less adds the mapped review as a new row.
                DataContext.UnitOfWork.StaffReviewRepository.Table.Add(entity);
            }
            else
            {
                // Existing review: the tracked row is loaded and each scored field and comment is
                // copied onto it.
                var value = DataContext.UnitOfWork.StaffReviewRepository.Get(nok => nok.Id == entity.Id);
                value.AppointmentDate = entity.AppointmentDate;
                value.Staff = entity.Staff;
                value.Rank = entity.Rank;
                value.RecommendAsGoodStaff = entity.RecommendAsGoodStaff;
                value.LikesToWork = entity.LikesToWork;
                value.WillingToUndergoTraining = entity.WillingToUndergoTraining;
                value.ReliantSupport = entity.ReliantSupport;
                value.Punctuality = entity.Punctuality;
                value.Reliability = entity.Reliability;
                value.ProfessionalPresentation = entity.ProfessionalPresentation;
                value.ReportWriting = entity.ReportWriting;
                value.ReportsPermissionToKeepFamilyUpToDateWithProgress = entity.ReportsPermissionToKeepFamilyUpToDateWithProgress;
                value.CommitmentToDevelopmentalGoals = entity.CommitmentToDevelopmentalGoals;
                value.ReportsOnIndividualBehavioursAsPerTai = entity.ReportsOnIndividualBehavioursAsPerTai;
                value.PositiveReinforcementOfSelfAdvocacyBehaviours = entity.PositiveReinforcementOfSelfAdvocacyBehaviours;
                value.CodeOfConductResultedInNegativeExperience = entity.CodeOfConductResultedInNegativeExperience;
                value.CodeOfConductResultedInNegativeExperienceComment = entity.CodeOfConductResultedInNegativeExperienceComment;
                value.ReferralsSupportInitialContactPhonecallOrEmail = entity.ReferralsSupportInitialContactPhonecallOrEmail;
                value.ReferralsSupportDurationOfEmployment = entity.ReferralsSupportDurationOfEmployment;
                value.ReferralsSupportReliabilityComment = entity.ReferralsSupportReliabilityComment;
                value.ReferralsSupportRelationshipWithSupervisor = entity.ReferralsSupportRelationshipWithSupervisor;
                value.ReferralsSupportAttitudeTowardsWork = entity.ReferralsSupportAttitudeTowardsWork;
                value.ReferralsSupportCommitmentToDeadlines = entity.ReferralsSupportCommitmentToDeadlines;
                value.ReferralsSupportAttitudeTowardsClients = entity.ReferralsSupportAttitudeTowardsClients;
                value.ReferralsSupportConcernsDuringEmployment = entity.ReferralsSupportConcernsDuringEmployment;
                value.ReferralsSupportPunctuality = entity.ReferralsSupportPunctuality;
                value.ReferralsSupportTaskRequiredCommunicationAndSocialInteraction = entity.ReferralsSupportTaskRequiredCommunicationAndSocialInteraction;
                value.ReferralsSupportResponseToFeedback = entity.ReferralsSupportResponseToFeedback;
                value.ReferralsSupportTimeManagement = entity.ReferralsSupportTimeManagement;
                value.ReferralsSupportMannerCommunication = entity.ReferralsSupportMannerCommunication;
                value.ReferralsSupportHandlingsChallengingSituations = entity.ReferralsSupportHandlingsChallengingSituations;
                value.ReferralsSupportAdditionalSupportNeeds = entity.ReferralsSupportAdditionalSupportNeeds;
                value.ReferralsSupportUndertakeSimilarWorkInTheFuture = entity.ReferralsSupportUndertakeSimilarWorkInTheFuture;
                value.ReferralsSupportComeToAnyHarm = entity.ReferralsSupportComeToAnyHarm;
                value.ReferralsSupportReferenceComments = entity.ReferralsSupportReferenceComments;
                value.CompletionDate = entity.CompletionDate;
                value.WT_DevelopmentalGoals = entity.WT_DevelopmentalGoals;

                DataContext.UnitOfWork.StaffReviewRepository.Update(value);
            }
            // Returns true when Save reports at least one affected row.
            int rows = DataContext.UnitOfWork.Save();

            return rows > 0;
        }

        /// <summary>
        /// Inserts a new staff review for the staff member, with the owner set when that user
        /// exists. It returns the contract object it was given.
        /// </summary>
        public StaffReview SubmitStaffReview(StaffReview staffReview)
        {
            // The staff member's role is loaded by Id and set both on the tracked staff row and,
            // once mapped, on the contract. The review entity is then mapped with the full role.
            var role = DataContext.UnitOfWork.RoleRepository.Get(filter: r => r.Id == staffReview.Staff.Role.Id);

            var staff = DataContext.UnitOfWork.UserRepository.Get(filter: r => r.Id == staffReview.Staff.Id);

            staff.Role = role;

            staffReview.Staff.Role = Mapper.MapRole(role);

            StaffReviewEntity entity = Mapper.MapStaffReview(staffReview);

            UserEntity user = DataContext.UnitOfWork.UserRepository.Get(filter: r => r.Id == staffReview.OwnerId);

            // The owner is set only when a user with OwnerId exists; otherwise the review is saved
            // without one.
            if (user != null)
            {
                entity.Owner = user;
            }

            var result = DataContext.UnitOfWork.StaffReviewRepository.Insert(entity);

            DataContext.UnitOfWork.Save();

            // After the insert, the new review is detached before the staff row goes through
            // UpdateOnlyFirstLevelProperties and a second Save.
            if (result != null)
            {
                DataContext.UnitOfWork.StaffReviewRepository.Context.Entry(result).State = System.Data.Entity.EntityState.Detached;

                DataContext.UnitOfWork.UserRepository.UpdateOnlyFirstLevelProperties(staff);

                DataContext.UnitOfWork.Save();
            }

            return staffReview;
        }

        /// <summary>
        /// Adds or updates a MyUser record tied to a user Id and returns the contract it was given.
        /// The user is attached as a stub UserEntity carrying only its Id.
        /// </summary>
        public MyUser SaveMyUser(MyUser myUser)
        {
            UserEntity user = new UserEntity();

            user.Id = myUser.UserId;

            MyUserEntity entity = Mapper.MapMyUser(myUser);

            entity.User = user;

            // Whether to add is decided by the record's own Id. Otherwise the existing record is
            // found by its UserId column.
            if (entity.Id <= 0)
            {
                DataContext.UnitOfWork.MyUserRepository.Table.Add(entity);
            }
            else
            {
                // The tracked record's fields are copied over one by one. The User link is not
                // among them, so it stays as it was.
                var value = DataContext.UnitOfWork.MyUserRepository.Get(p => p.UserId == entity.UserId);
                value.Address = entity.Address;
                value.Bank = entity.Bank;
                value.BirthMonth = entity.BirthMonth;
                value.BirthYear = entity.BirthYear;
                value.BranchCode = entity.BranchCode;
                value.CabRegisterEnvision = entity.CabRegisterEnvision;
                value.CheckPoliceClearanceCertificate = entity.CheckPoliceClearanceCertificate;
                value.Citizen = entity.Citizen;
                value.Coordinator = entity.Coordinator;
                value.Cover = entity.Cover;
                value.CurrentAddress = entity.CurrentAddress;
                value.Directorship = entity.Directorship;
                value.DriverLicense = entity.DriverLicense;
                value.Education = entity.Education;
                value.Email = entity.Email;
                value.EmergencyContactNumber = entity.EmergencyContactNumber;
                value.EmergencyFullname = entity.EmergencyFullname;
                value.EmergencyRelation = entity.EmergencyRelation;
                value.EmploymentStage = entity.EmploymentStage;
                value.Ethnicity = entity.Ethnicity;
                value.Experience = entity.Experience;
                value.Fingerprints = entity.Fingerprints;
                value.Fullname = entity.Fullname;
                value.Gender = entity.Gender;
                value.RiscChecks = entity.RiscChecks;

                value.IdNumber = entity.IdNumber;
                value.Interview = entity.Interview;
                value.MobilePhone = entity.MobilePhone;
                value.NextOfKin = entity.NextOfKin;
                value.Nskills = entity.Nskills;
                value.OduResults = entity.OduResults;
                value.PassportNumber = entity.PassportNumber;
                value.PreviousAddress = entity.PreviousAddress;
                value.Psq = entity.Psq;
                value.ReasonForInterview = entity.ReasonForInterview;
                value.RelevantQualifications = entity.RelevantQualifications;
                value.Requirements = entity.Requirements;
                value.Rrn = entity.Rrn;
                value.Sanctions = entity.Sanctions;
                value.StaffComments = entity.StaffComments;
                value.SupervisorFeedback = entity.SupervisorFeedback;
                value.SupportFeedback = entity.SupportFeedback;
                value.SupportResult = entity.SupportResult;
                value.SupportType = entity.SupportType;
                value.Sv = entity.Sv;
                value.TaxInformation = entity.TaxInformation;
                value.TaxNumber = entity.TaxNumber;
                value.Title = entity.Title;
                value.EducationalBackground = entity.EducationalBackground;
                value.EducationalLevel = entity.EducationalLevel;
                value.LongTermEmployment = entity.LongTermEmployment;
                value.InterviewSummary = entity.InterviewSummary;
                value.TestingDoneBy = entity.TestingDoneBy;
                value.TestingDoneAt = entity.TestingDoneAt;
                value.TestingDoneDate = entity.TestingDoneDate;

                DataContext.UnitOfWork.MyUserRepository.Update(value);
            }

            int rows = DataContext.UnitOfWork.Save();

            return myUser;
        }

        /// <summary>
        /// Adds a disability when its Id is exactly 0. Any other Id, including negative ones,
        /// attaches the mapped entity and marks it updated. The saved entity is mapped back to a
        /// contract for the return value.
        /// </summary>
        public Disability SaveDisability(Disability disability)
        {
            DisabilityEntity entity = Mapper.MapDisability(disability);

            if (entity.Id == 0)
            {
                DataContext.UnitOfWork.DisabilityRepository.Table.Add(entity);
            }
            else
            {
                DataContext.UnitOfWork.DisabilityRepository.Table.Attach(entity);
                DataContext.UnitOfWork.DisabilityRepository.Update(entity);
            }

            DataContext.UnitOfWork.Save();

            // The saved entity is mapped back, so a new row's return value carries the key Entity
            // Framework filled in after Save, when the key is store-generated.
            return Mapper.MapDisability(entity);
        }

        /// <summary>
        /// Adds or updates a client's next-of-kin record. The returned object is the one passed in,
        /// not one mapped back from the saved entity.
        /// </summary>
        public NextOfKin SaveNextOfKin(NextOfKin nextOfKin)
        {
            NextOfKinEntity entity = Mapper.MapNextOfKin(nextOfKin);

            if (entity.Id <= 0)
            {
                DataContext.UnitOfWork.NextOfKinRepository.Table.Add(entity);
            }
            else
            {
                // Existing record: the listed fields are copied onto the tracked row. The link to
                // the client is not among them.
                var value = DataContext.UnitOfWork.NextOfKinRepository.Get(nok => nok.Id == entity.Id);

                value.Forenames = entity.Forenames;
                value.Surnames = entity.Surnames;
                value.Relationship = entity.Relationship;
                value.ContactTelephoneNumber = entity.ContactTelephoneNumber;
                value.AlternativeContactTelephoneNumber = entity.AlternativeContactTelephoneNumber;
                value.Address = entity.Address;
                value.LivingArrangement = entity.LivingArrangement;
                value.OtherContacts = entity.OtherContacts;
                value.OtherFlags = entity.OtherFlags;
                value.BehaviouralIssues = entity.BehaviouralIssues;
                value.EvacuationProcessNotes = entity.EvacuationProcessNotes;
                value.ResuscitationProcessNotes = entity.ResuscitationProcessNotes;
                value.MedicalHistory = entity.MedicalHistory;
                value.NextOfKinSupport = entity.NextOfKinSupport;
                value.SuccessfulInterventions = entity.SuccessfulInterventions;
                value.CommunityConnectionProcessNotes = entity.CommunityConnectionProcessNotes;
                value.Routine = entity.Routine;

                DataContext.UnitOfWork.NextOfKinRepository.Update(value);
            }
            int rows = DataContext.UnitOfWork.Save();

            return nextOfKin;
        }

        /// <summary>
        /// Adds the record when its Id is exactly 0; otherwise the mapped entity goes straight to
        /// Update without first being loaded. The saved entity is mapped back for the return value.
        /// </summary>
        public NoConsent SaveNoConsent(NoConsent noConsent)
        {
            NoConsentEntity entity = Mapper.MapNoConsent(noConsent);

            if (entity.Id == 0)
            {
                DataContext.UnitOfWork.NoConsentRepository.Table.Add(entity);
            }
            else
            {
                DataContext.UnitOfWork.NoConsentRepository.Update(entity);
            }

            DataContext.UnitOfWork.Save();

            return Mapper.MapNoConsent(entity);
        }

        /// <summary>
        /// Uses the same add-or-update steps as SaveNoConsent, for media consent.
        /// </summary>
        public MediaConsent SaveMediaConsent(MediaConsent mediaConsent)
        {
            MediaConsentEntity entity = Mapper.MapMediaConsent(mediaConsent);

            if (entity.Id == 0)
            {
                DataContext.UnitOfWork.MediaConsentRepository.Table.Add(entity);
            }
            else
            {
                DataContext.UnitOfWork.MediaConsentRepository.Update(entity);
            }

            DataContext.UnitOfWork.Save();

            return Mapper.MapMediaConsent(entity);
        }

        /// <summary>
        /// Uses the same add-or-update steps as SaveNoConsent, for Raldalio consent.
        /// </summary>
        public RaldalioConsent SaveRaldalioConsent(RaldalioConsent raldalioConsent)
        {
            RaldalioConsentEntity entity = Mapper.MapRaldalioConsent(raldalioConsent);

            if (entity.Id == 0)
            {
                DataContext.UnitOfWork.RaldalioConsentRepository.Table.Add(entity);
            }
            else
            {
                DataContext.UnitOfWork.RaldalioConsentRepository.Update(entity);
            }

            DataContext.UnitOfWork.Save();

            return Mapper.MapRaldalioConsent(entity);
        }

        /// <summary>
        /// Deletes the review with the given Id. When none exists, nothing is deleted and Save is
        /// not called.
        /// </summary>
        public void DeleteStaffReview(int id)
        {
            StaffReviewEntity entity = DataContext.UnitOfWork.StaffReviewRepository.Table.FirstOrDefault(nok => nok.Id == id);

            if (entity != null)
            {
                DataContext.UnitOfWork.StaffReviewRepository.Delete(entity);
                DataContext.UnitOfWork.Save();
            }
        }

        /// <summary>
        /// Sets coordinates and the Active flag on any user with the given Id, with no check that
        /// it is a client; an unknown Id changes nothing. Setting either coordinate to 0 makes
        /// GetClientLocations skip the user.
        /// </summary>
        public void UpdateClientLocation(int id, double latitude, double longitude, bool active)
        {
            List<UserEntity> user = DataContext.UnitOfWork.UserRepository.Query(o => o.Id == id).ToList();

            var userEntity = user.FirstOrDefault();

            if (userEntity != null)
            {
                userEntity.LocationLatitude = latitude;
                userEntity.LocationLongitude = longitude;

                userEntity.Active = active;

                DataContext.UnitOfWork.UserRepository.Update(userEntity);

                DataContext.UnitOfWork.Save();
            }
        }

        /// <summary>
        /// Marks every active session as expired except the logged-in user's own session and the
        /// anonymous user's. When there is no SessionManager it does nothing.
        /// </summary>
        public void ForceLogout()
        {
            if (DataContext.SessionManager != null)
            {
                foreach (var session in DataContext.SessionManager.ActiveSessions)
                {
                    if (session.UserId != Raldalio.WCF.Contracts.LogService.LoggedInUser.Id && session.UserId != Raldalio.Shared.Contant.IdForAnonymous)
                    {
                        session.IsExpired = true;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the user with its leave balances and splits them by runtime type into annual,
        /// family and sick groups. Each group is a deferred query over the loaded collection, so
        /// MapLeaveBalance runs when the caller enumerates it.
        /// </summary>
        public LeaveBalanceCollection GetLeaveBalance(int userId)
        {
            var user = DataContext.UnitOfWork.UserRepository.Get(filter: e => e.Id == userId, includeProperties: e => e.Select(r => r.LeaveBalance));

            return new LeaveBalanceCollection
            {
                AnnualLeaveBalances = (from item in user.LeaveBalance where item is AnnualLeaveBalanceEntity select Mapper.MapLeaveBalance(item)),
                FamilyLeaveBalances = (from item in user.LeaveBalance where item is FamilyLeaveBalanceEntity select Mapper.MapLeaveBalance(item)),
                SickLeaveBalances = (from item in user.LeaveBalance where item is SickLeaveBalanceEntity select Mapper.MapLeaveBalance(item))
            };
        }

        /// <summary>
        /// Returns at most five of the client's alerts, newest first, with the sender loaded. Only
        /// alerts created no later than two hours past the current UTC time are included. For
        /// example, seven qualifying alerts give the five most recent.
        /// </summary>
        public List<Alert> GetAlertHistory(int clientId)
        {
            var now = DateTime.UtcNow.AddHours(2);
            List<AlertEntity> alerts = DataContext.UnitOfWork.AlertRepository.Query(a => a.User.Id == clientId && a.CreationDate<= now, 
                                            includeProperties: a => a.Select(s => s.Sender), orderBy: o => o.OrderByDescending(u => u.CreationDate), top:5 ).ToList();
            return alerts.Select(Mapper.MapAlert).ToList();
        }

        public int GetMessageCount(int userId)
        {
            return 0;
        }

        /// <summary>
        /// Returns cover requests whose user's role type is exactly Manager, ordered by
        /// CreationDate descending. Mapping through a method group runs in memory, so AsQueryable
        /// wraps objects that are already mapped.
        /// </summary>
        public IQueryable<Cover> GetCoverRequest()
        {
            return DataContext.UnitOfWork.CoverRepository
                .Query(c => c.User.Role.RoleType == RoleType.Manager, c => c.OrderByDescending(x => x.CreationDate))
                .Select(Mapper.MapCover)
                .AsQueryable();
        }

        /// <summary>
        /// Uses the same ordering and in-memory mapping as GetCoverRequest, for requests made by
        /// the given user.
        /// </summary>
        public IQueryable<Cover> GetCoverRequestByUserId(int userId)
        {
            return DataContext.UnitOfWork.CoverRepository
                .Query(c => c.User.Id == userId, c => c.OrderByDescending(x => x.CreationDate))
                .Select(Mapper.MapCover)
                .AsQueryable();
        }

        /// <summary>
        /// Uses the same ordering and in-memory mapping, for requests assigned to the given
        /// coordinator.
        /// </summary>
        public IQueryable<Cover> GetCoverRequestByCoordinatorId(int coordinatorId)
        {
            return DataContext.UnitOfWork.CoverRepository
                .Query(c => c.Coordinator.Id == coordinatorId, o => o.OrderByDescending(x => x.CreationDate))
                .Select(Mapper.MapCover)
                .AsQueryable();
        }

        /// <summary>
        /// Resizes an image to a given size.
        /// </summary>
        /// <param name="image">The original image to be resized.</param>
        /// <param name="width">The new width of the image.</param>
        /// <param name="height">The new height of the image.</param>
        /// <returns>The image resized to the supplied size.</returns>
        public static Image ResizeImage(Image image, int width, int height)
        {
            // The source is stretched to exactly width by height with no regard for aspect ratio,
            // so a 400 by 400 image becomes a squashed 100 by 40. The caller owns the returned
            // Bitmap and must dispose it.
            var clone = new Bitmap(width, height);

            using (var g = Graphics.FromImage(clone))
            {
                g.DrawImage(image, 0, 0, width, height);
            }

            return clone;
        }

        /// <summary>
        /// Updates a user's photo ID.
        /// </summary>
        /// <param name="ii">The photo ID file.</param>
        /// <param name="entityId">The user's ID.</param>
        /// <param name="value">The user's entity.</param>
        private void PhotoIdUpdate(ImageFileInfo ii, int entityId, UserEntity value)
        {
            // Stores the uploaded photo and records it on the user. FileHelper's result picks the
            // outcome: both invalid cases store a PhotoId with empty name and path, and any other
            // result writes and shrinks the image. Each branch saves the user straight away.
            SaveImageFileInfoResult saveImageFileInfoResult = FileHelper.SaveClientImageFileInfo(ii, entityId);

            switch (saveImageFileInfoResult)
            {
                case SaveImageFileInfoResult.InvalidFileType:
                    PhotoIdEntity photoId = new PhotoIdEntity
                    {
                        UserId = entityId,
                        FilePath = "",
                        FileName = ""
                    };

                    value.PhotoId = photoId;

                    DataContext.UnitOfWork.UserRepository.Update(value);

                    DataContext.UnitOfWork.Save();
                    break;
                case SaveImageFileInfoResult.InvalidRoot:
                    PhotoIdEntity photoId1 = new PhotoIdEntity
                    {
                        UserId = entityId,
                        FilePath = "",
                        FileName = ""
                    };

                    value.PhotoId = photoId1;

                    DataContext.UnitOfWork.UserRepository.Update(value);

                    DataContext.UnitOfWork.Save();
                    break;
                default:

                    // The content is treated as a data URL: everything after the first comma is
                    // decoded. For "data:image/png;base64,AAAA" only "AAAA" is decoded. When there
                    // is no comma, IndexOf returns -1, the offset becomes 0, and the whole string
                    // is decoded.
                    string base64String = ii.Content;
                    // Path.GetFileName drops any directory part of the client-supplied name, so
                    // the file goes straight into the client's folder under Clients, named by
                    // entity Id.
                    string FileName = HttpContext.Current.Server.MapPath("~/Clients/" + entityId) + "\\" + System.IO.Path.GetFileName(ii.FileName);
                    string base64 = base64String.Substring(base64String.IndexOf(',') + 1);
                    byte[] imageBytes = Convert.FromBase64String(base64);

                    // The upload is written as received, then read back as an image for resizing.
                    System.IO.File.WriteAllBytes(FileName, imageBytes);
                    System.IO.FileInfo imagefile = new System.IO.FileInfo(FileName);

                    var image = Image.FromFile(imagefile.FullName);

                    var thumb = ResizeImage(image, 100, 40);

                    // The source image is disposed before the file is reopened. Image.FromFile
                    // keeps the file locked until disposal, and the FileStream below overwrites
                    // that same path.
                    image.Dispose();

                    // A new Bitmap takes its resolution from the system, so the thumbnail is set
                    // to 72 dpi whenever it differs.
                    if (thumb.HorizontalResolution != 72.0 || thumb.VerticalResolution != 72.0)
                    {
                        ((Bitmap)thumb).SetResolution(72, 72);
                    }

                    // FileMode.Create truncates the file, so the thumbnail replaces the original
                    // upload on disk.
                    using (System.IO.FileStream fs = new System.IO.FileStream(FileName, System.IO.FileMode.Create))
                    {
                        // The encoder is picked by position, index 1 in the installed encoder
                        // list. Quality is set to 90 on the 0 to 100 scale.
                        var encoder = ImageCodecInfo.GetImageEncoders();

                        int quality = 90;

                        var paramxx = new EncoderParameters
                        {
                            Param = { [0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality) }
                        };

                        thumb.Save(fs, encoder[1], paramxx);

                        thumb.Dispose();
                    }

                    // The recorded PhotoId holds the file name and path supplied by the client,
                    // not the server path written above, and uses the user row's own Id.
                    PhotoIdEntity photoId2 = new PhotoIdEntity
                    {
                        UserId = value.Id,
                        FilePath = ii.FilePath,
                        FileName = ii.FileName
                    };

                    value.PhotoId = photoId2;

                    DataContext.UnitOfWork.UserRepository.Update(value);
                    DataContext.UnitOfWork.Save();
                    break;
            }
        }
    }
}
