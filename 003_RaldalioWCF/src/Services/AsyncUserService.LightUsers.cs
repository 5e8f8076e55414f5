/*
 * Read-only lookups for users, goals, progress notes and staff reviews, each opening its own
 * database context, projecting just the needed columns and returning plain User, Goal,
 * ProgressNote or StaffReview objects. The light user methods return the same nested shape (role,
 * optional coordinator, optional HR flags, service lines with service type and documents) and
 * differ in how users are picked: by role with an optional termination filter, by a list of ids,
 * or by one id. The profile header method loads each user's primary next of kin up front, builds
 * one of two user shapes depending on whether a date is passed, then marks clients that have risk
 * flags and attaches the contact in memory. The progress note and staff review methods pick open
 * or closed records by whether the closed date equals DateTime.MinValue.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.MyPlan;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.Shared;
using Raldalio.Shared.Enums.User;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        #region Users

        #region Get

        /// <summary>
        /// Returns every user whose role has the given role type, optionally leaving out terminated
        /// users, in a trimmed form suitable for lists and pickers.
        /// </summary>
        public async Task<List<User>> GetLightUsersAsync(RoleType roleType, bool includeTerminated)
        {
            // The context is disposed when the method returns, so callers get only the values
            // copied below.
            using (var db = new RaldalioDevDB())
            {
                // The role type filter always applies; the termination filter is added on top of
                // it only when terminated users are not wanted.
                var query = db.Users.Include(u => u.Role).Where(u => u.Role.RoleType == roleType);

                // Keeps users with no termination date or one whose date falls after today,
                // comparing dates only. For example, a termination date of today at 5 pm truncates
                // to today, is not greater than today and is dropped, while tomorrow's date is
                // kept.
                if (!includeTerminated)
                    query = query.Where(u => u.TerminationDate.HasValue == false || DbFunctions.TruncateTime(u.TerminationDate) > DbFunctions.TruncateTime(DateTime.Now));

                // The query runs in the database and is materialized into anonymous objects that
                // mirror the shape built below. Coordinator and HumanResources become null when
                // the related row is missing, and service lines carry their own nested lists of
                // documents.
                var users = await query.Select(u => new
                {
                    u.Id,
                    u.FirstName,
                    u.LastName,
                    u.UserType,
                    u.CompanyName,
                    u.TerminationDate,
                    u.UserId,
                    HumanResources = u.HumanResources != null ? new
                    {
                        u.HumanResources.IsSalary,
                        u.HumanResources.OnPhonePlan
                    } : null,
                    Role = new
                    {
                        u.Role.Id,
                        u.Role.RoleType,
                        u.Role.Rank,
                        u.Role.Value
                    },
                    Coordinator = u.Coordinator != null ? new
                    {
                        u.Coordinator.Id,
                        u.Coordinator.FirstName,
                        u.Coordinator.LastName,
                        u.Coordinator.UserType
                    } : null,
                    ServiceLines = u.ServiceLines.Select(sl => new
                    {
                        sl.Id,
                        sl.UserId,
                        sl.Status,
                        sl.Start,
                        sl.End,
                        ServiceType = new
                        {
                            sl.ServiceType.Id,
                            sl.ServiceType.Name,
                            sl.ServiceType.Code,
                            sl.ServiceType.CanAddClaims,
                            sl.ServiceType.CanRecurAppointments
                        },
                        Documents = sl.Documents.Select(d => new
                        {
                            d.Id,
                            d.WeeklyHours,
                            d.StartDate,
                            d.EndDate,
                            d.ReceiveDate
                        }).ToList()
                    }).ToList()
                }).ToListAsync();

                // Copies the anonymous results into User, Role, ServiceLine, ServiceType and
                // ServiceDocument objects in memory, keeping nulls for a missing coordinator or HR
                // record and keeping the list order the database returned.
                return users.Select(u => new User
                {
                    Id = u.Id,
                    FirstName = u.FirstName,
                    LastName = u.LastName,
                    UserType = u.UserType,
                    CompanyName = u.CompanyName,
                    TerminationDate = u.TerminationDate,
                    UserId = u.UserId,
                    HumanResources = u.HumanResources != null ? new HumanResources
                    {
                        IsSalary = u.HumanResources.IsSalary,
                        OnPhonePlan = u.HumanResources.OnPhonePlan,
                    } : null,
                    Role = new Role
                    {
                        Id = u.Role.Id,
                        RoleType = u.Role.RoleType,
                        Rank = u.Role.Rank,
                        Value = u.Role.Value
                    },
                    Coordinator = u.Coordinator != null ? new User
                    {
                        Id = u.Coordinator.Id,
                        FirstName = u.Coordinator.FirstName,
                        LastName = u.Coordinator.LastName,
                        UserType = u.Coordinator.UserType
                    } : null,
                    ServiceLines = u.ServiceLines.Select(sl => new ServiceLine
                    {
                        Id = sl.Id,
                        UserId = sl.UserId,
                        Status = sl.Status,
                        Start = sl.Start,
                        End = sl.End,
                        ServiceType = new ServiceType
                        {
                            Id = sl.ServiceType.Id,
                            Name = sl.ServiceType.Name,
                            Code = sl.ServiceType.Code,
                            CanAddClaims = sl.ServiceType.CanAddClaims,
                            CanRecurAppointments = sl.ServiceType.CanRecurAppointments
                        },
                        Documents = sl.Documents.Select(d => new ServiceDocument
                        {
                            Id = d.Id,
                            WeeklyHours = d.WeeklyHours,
                            StartDate = d.StartDate,
                            EndDate = d.EndDate,
                            ReceiveDate = d.ReceiveDate
                        }).ToList()
                    }).ToList()
                }).ToList();
            }
        }

        /// <summary>
        /// Builds the same user shape as GetLightUsersAsync, but only for the given ids, with no
        /// role or termination filter. Ids with no matching user are skipped, a repeated id still
        /// yields one user, and the order follows the database rather than the order of ids.
        /// </summary>
        public async Task<List<User>> GetLightUsersByIdsAsync(List<int> ids)
        {
            // Unlike GetLightUsersAsync, the projection into User objects is written straight into
            // the query, so no separate in-memory copy step follows.
            using (var db = new RaldalioDevDB())
                return await db.Users.Include(u => u.Role).Where(u => ids.Contains(u.Id)).Select(u => new User
                {
                    Id = u.Id,
                    FirstName = u.FirstName,
                    LastName = u.LastName,
                    UserType = u.UserType,
                    CompanyName = u.CompanyName,
                    TerminationDate = u.TerminationDate,
                    UserId = u.UserId,
                    HumanResources = u.HumanResources != null ? new HumanResources
                    {
                        IsSalary = u.HumanResources.IsSalary,
                        OnPhonePlan = u.HumanResources.OnPhonePlan,
                    } : null,
                    Role = new Role
                    {
                        Id = u.Role.Id,
                        RoleType = u.Role.RoleType,
                        Rank = u.Role.Rank,
                        Value = u.Role.Value
                    },
                    Coordinator = u.Coordinator != null ? new User
                    {
                        Id = u.Coordinator.Id,
                        FirstName = u.Coordinator.FirstName,
                        LastName = u.Coordinator.LastName,
                        UserType = u.Coordinator.UserType
                    } : null,
                    ServiceLines = u.ServiceLines.Select(sl => new ServiceLine
                    {
                        Id = sl.Id,
                        UserId = sl.UserId,
                        Status = sl.Status,
                        Start = sl.Start,
                        End = sl.End,
                        ServiceType = new ServiceType
                        {
                            Id = sl.ServiceType.Id,
                            Name = sl.ServiceType.Name,
                            Code = sl.ServiceType.Code,
                            CanAddClaims = sl.ServiceType.CanAddClaims,
                            CanRecurAppointments = sl.ServiceType.CanRecurAppointments
                        },
                        Documents = sl.Documents.Select(d => new ServiceDocument
                        {
                            Id = d.Id,
                            WeeklyHours = d.WeeklyHours,
                            StartDate = d.StartDate,
                            EndDate = d.EndDate,
                            ReceiveDate = d.ReceiveDate
                        }).ToList()
                    }).ToList()
                }).ToListAsync();
        }

        /// <summary>
        /// Returns one user in the light shape, or null when no user has this id.
        /// </summary>
        public async Task<User> GetLightUserAsync(int id)
        {
            // FirstOrDefaultAsync ends the query, so at most one row is read and a missing id
            // gives null rather than an exception.
            using (var db = new RaldalioDevDB())
                return await db.Users.Where(u => u.Id == id).Select(u => new User
                {
                    Id = u.Id,
                    FirstName = u.FirstName,
                    LastName = u.LastName,
                    UserType = u.UserType,
                    CompanyName = u.CompanyName,
                    TerminationDate = u.TerminationDate,
                    UserId = u.UserId,
                    HumanResources = u.HumanResources != null ? new HumanResources
                    {
                        IsSalary = u.HumanResources.IsSalary,
                        OnPhonePlan = u.HumanResources.OnPhonePlan,
                    } : null,
                    Role = new Role
                    {
                        Id = u.Role.Id,
                        RoleType = u.Role.RoleType,
                        Rank = u.Role.Rank,
                        Value = u.Role.Value
                    },
                    Coordinator = u.Coordinator != null ? new User
                    {
                        Id = u.Coordinator.Id,
                        FirstName = u.Coordinator.FirstName,
                        LastName = u.Coordinator.LastName,
                        UserType = u.Coordinator.UserType
                    } : null,
                    ServiceLines = u.ServiceLines.Select(sl => new ServiceLine
                    {
                        Id = sl.Id,
                        UserId = sl.UserId,
                        Status = sl.Status,
                        Start = sl.Start,
                        End = sl.End,
                        ServiceType = new ServiceType
                        {
                            Id = sl.ServiceType.Id,
                            Name = sl.ServiceType.Name,
                            Code = sl.ServiceType.Code,
                            CanAddClaims = sl.ServiceType.CanAddClaims,
                            CanRecurAppointments = sl.ServiceType.CanRecurAppointments
                        },
                        Documents = sl.Documents.Select(d => new ServiceDocument
                        {
                            Id = d.Id,
                            WeeklyHours = d.WeeklyHours,
                            StartDate = d.StartDate,
                            EndDate = d.EndDate,
                            ReceiveDate = d.ReceiveDate
                        }).ToList()
                    }).ToList()
                }).FirstOrDefaultAsync();
        }

        #endregion Get

        #region Profile header summary

        /// <summary>
        /// Gets summary information from each individual user profile screen e.g. name, company, DOB, risks etc.
        /// Should only be called when a provider navigates to the specified user's profile.
        /// </summary>
        public async Task<List<User>> GetUsersProfileHeaderDataAsync(List<int> ids, DateTime? date = null)
        {
            // Starts empty; only the date branch fills this list, while the other branch replaces
            // it with the query result.
            var users = new List<User>();

            // One context serves all queries below, so the contacts, users and risk profiles are
            // read through the same connection.
            using (var db = new RaldalioDevDB())
            {
                // Primary next-of-kin rows for all requested users are fetched once, before the
                // branch, and both branches match them to users in memory. If a user has more than
                // one primary contact, the first one in this list wins.
                var primaryContacts = await db.NextOfKins.Where(pc => ids.Contains(pc.UserId) && pc.IsPrimary == true).ToListAsync();

                // Did we get an updated date other than today?
                if (date.HasValue)
                {
                    var clientIds = await db.Users.Include(u => u.Role).Where(u => ids.Contains(u.Id) && u.Role.RoleType == RoleType.Client).Select(u => (int?)u.Id).ToListAsync();

                    // With a date given, builds a smaller header: photo id, coordinator, role
                    // value and type, and zone only, without company, work contacts, lead support
                    // worker or demographics. Coordinator is always created; when the user has
                    // none its Id is int.MinValue, so callers should test the Id, not null.
                    users.AddRange(await db.Users.Where(u => ids.Contains(u.Id)).Select(fu => new User
                    {
                        Id = fu.Id,
                        UserId = fu.UserId,
                        FirstName = fu.FirstName,
                        LastName = fu.LastName,
                        LegalName = fu.AlsoKnownAs,
                        Email = fu.Email,
                        MobilePhone = fu.MobilePhone,
                        PhotoId = new PhotoId
                        {
                            FilePath = fu.PhotoIdFileLocation,
                            FileName = fu.PhotoIdFileName
                        },
                        Coordinator = new User
                        {
                            Id = fu.CoordinatorId ?? int.MinValue,
                            FirstName = fu.CoordinatorFirstName,
                            LastName = fu.CoordinatorLastName
                        },
                        Role = new Role
                        {
                            Value = fu.RoleValue,
                            RoleType = fu.RoleType
                        },
                        Address = new Address
                        {
                            Zone = fu.Zone
                        }
                    }).ToListAsync());

                    // Include client risks if any of our users is a client
                    if (users.Any(u => u.IsClient))
                    {
                        // Risk profiles are looked up only for users flagged as clients.
                        var userIds = users.Where(u => u.IsClient).Select(u => u.Id).ToList();
                        // Fetches just the user id and the eight risk flags, not the whole risk
                        // profile.
                        var risks = await db.ClientRiskProfiles.Where(r => userIds.Contains(r.UserId)).Select(r => new
                        {
                            r.UserId,
                            r.ChoiceControlRisks,
                            r.CommunitySocialRisks,
                            r.CulturalRelationshipsRisks,
                            r.DailyLivingRisks,
                            r.EmotionalBehaviourRisks,
                            r.EmploymentRisks,
                            r.LivingSituationRisks,
                            r.PhysicalHealthRisks
                        }).ToListAsync();

                        // Every user is visited, but non-clients never match a risk row, because
                        // risks were loaded only for client ids, so they end up with HasRisks
                        // false.
                        foreach (var user in users)
                        {
                            // If a client has several risk profile rows, only the first one
                            // returned is considered.
                            var risk = risks.FirstOrDefault(r => r.UserId == user.Id);
                            // HasRisks is true when a profile exists and any one of the eight
                            // flags is set. For example, a profile with only EmploymentRisks true
                            // gives true, while a profile with every flag false, or no profile at
                            // all, gives false.
                            user.HasRisks = risk != null && (risk.ChoiceControlRisks ||
                            risk.CommunitySocialRisks ||
                            risk.CulturalRelationshipsRisks ||
                            risk.DailyLivingRisks ||
                            risk.EmotionalBehaviourRisks ||
                            risk.EmploymentRisks ||
                            risk.LivingSituationRisks ||
                            risk.PhysicalHealthRisks);
                        }
                    };

                    // Map next of kin/family primary contacts
                    foreach (var user in users)
                    {
                        // Matches the contact loaded at the start of the method by the user's id.
                        var nok = primaryContacts.FirstOrDefault(pc => pc.UserId == user.Id);
                        // Copies contact details and the IsUser and IsFamily flags into a new
                        // NextOfKin. The contact is null when the user has no primary next of kin.
                        user.PrimaryContact = nok != null ? new NextOfKin
                        {
                            Email = nok.Email,
                            Address = nok.Address,
                            FirstName = nok.FirstName,
                            LastName = nok.LastName,
                            MobilePhone = nok.MobilePhone,
                            HomePhone = nok.HomePhone,
                            IsUser = nok.IsUser,
                            IsFamily = nok.IsFamily,
                        } : null;
                    }
                }
                else
                {
                    // Without a date, builds the full header. Beyond the date branch it adds
                    // company, work email and phone, lead support worker, role rank, alert note,
                    // employment and termination dates, street address parts, ethnicities,
                    // languages, disabilities, immigration status, gender and date of birth.
                    users = await db.Users
                        .Where(u => ids.Contains(u.Id))
                        .Select(fu => new User
                        {
                            Id = fu.Id,
                            UserId = fu.UserId,
                            FirstName = fu.FirstName,
                            LastName = fu.LastName,
                            LegalName = fu.AlsoKnownAs,
                            CompanyName = fu.CompanyName,
                            Email = fu.Email,
                            WorkEmail = fu.WorkEmail,
                            MobilePhone = fu.MobilePhone,
                            WorkPhone = fu.WorkPhone,
                            Coordinator = new User
                            {
                                Id = fu.CoordinatorId ?? int.MinValue,
                                FirstName = fu.CoordinatorFirstName,
                                LastName = fu.CoordinatorLastName
                            },
                            LeadSupportWorker = new User
                            {
                                Id = fu.LeadSupportWorkerId ?? int.MinValue,
                                FirstName = fu.LeadSupportWorkerFirstName,
                                LastName = fu.LeadSupportWorkerLastName
                            },
                            Role = new Role
                            {
                                Value = fu.RoleValue,
                                RoleType = fu.RoleType,
                                Rank = fu.Rank
                            },
                            AlertNote = fu.AlertNote,
                            TerminationDate = fu.TerminationDate,
                            EmploymentStartDate = fu.EmploymentStartDate,
                            Address = new Address
                            {
                                Suburb = fu.Suburb,
                                Zone = fu.Zone,
                                Province = fu.Province,
                                Street = fu.Street,
                            },
                            Ethnicities = fu.Ethnicities.Select(e => new Ethnicity
                            {
                                Name = e
                            }).ToList(),
                            Languages = fu.Languages.Select(l => new Languages
                            {
                                Name = l
                            }).ToList(),
                            Disabilities = fu.Disabilities.Select(d => new Disability
                            {
                                Name = d
                            }).ToList(),
                            HumanResources = new HumanResources
                            {
                                ImmigrationStatus = fu.VisaStatus,
                            },
                            Profile = new Profile
                            {
                                Gender = fu.Gender,
                                DateOfBirth = fu.DateOfBirth
                            }
                        }).ToListAsync();

                    // Include client risks if any of our users is a client
                    if (users.Any(u => u.IsClient))
                    {
                        // Same client-only risk lookup as in the date branch, done again here on
                        // the full header list.
                        var userIds = users.Where(u => u.IsClient).Select(u => u.Id).ToList();
                        // Only the user id and the eight risk flags are selected.
                        var risks = await db.ClientRiskProfiles.Where(r => userIds.Contains(r.UserId)).Select(r => new
                        {
                            r.UserId,
                            r.ChoiceControlRisks,
                            r.CommunitySocialRisks,
                            r.CulturalRelationshipsRisks,
                            r.DailyLivingRisks,
                            r.EmotionalBehaviourRisks,
                            r.EmploymentRisks,
                            r.LivingSituationRisks,
                            r.PhysicalHealthRisks
                        }).ToListAsync();

                        // Non-clients have no entry in the risks list, so they always get HasRisks
                        // false.
                        foreach (var user in users)
                        {
                            // If a client has more than one risk profile row, only the first is
                            // used.
                            var risk = risks.FirstOrDefault(r => r.UserId == user.Id);
                            // True only when a profile exists and at least one of its eight flags
                            // is set.
                            user.HasRisks = risk != null && (risk.ChoiceControlRisks ||
                            risk.CommunitySocialRisks ||
                            risk.CulturalRelationshipsRisks ||
                            risk.DailyLivingRisks ||
                            risk.EmotionalBehaviourRisks ||
                            risk.EmploymentRisks ||
                            risk.LivingSituationRisks ||
                            risk.PhysicalHealthRisks);
                        }
                    };

                    // Map next of kin/family primary contacts
                    foreach (var user in users)
                    {
                        // Uses the primary contacts fetched before the branch.
                        var nok = primaryContacts.FirstOrDefault(pc => pc.UserId == user.Id);
                        // Same NextOfKin copy as the date branch; users without a primary contact
                        // get null.
                        user.PrimaryContact = nok != null ? new NextOfKin
                        {
                            Email = nok.Email,
                            Address = nok.Address,
                            FirstName = nok.FirstName,
                            LastName = nok.LastName,
                            MobilePhone = nok.MobilePhone,
                            HomePhone = nok.HomePhone,
                            IsUser = nok.IsUser,
                            IsFamily = nok.IsFamily,
                        } : null;
                    }
                }
            }

            // Contains only users whose ids matched a row, so it is empty when no id matches, and
            // its order follows the database rather than the ids passed in.
            return users;
        }

        #endregion Profile header summary

        #endregion Users

        #region Goals

        /// <summary>
        /// Loads one goal with its owner, the owner's coordinator names and its steps. Returns null
        /// when no goal has this id.
        /// </summary>
        public async Task<Goal> GetGoalAsync(int id, ServiceReference serviceRef)
        {
            using (var db = new RaldalioDevDB())
            {
                // The query is materialized before statuses are built, because the serialized
                // status text is turned into an enum by a .NET call in the next step, not in SQL.
                // The goal text is read from Goal1 and exposed as Value.
                var goals = await db.Goals.Where(g => g.Id == id).Select(g => new
                {
                    g.Id,
                    g.UserId,
                    Value = g.Goal1,
                    g.Outcome,
                    g.CompleteByDate,
                    g.DateStarted,
                    g.DateCreated,
                    g.SerializedStatus,
                    UserFirstName = g.User.FirstName,
                    UserLastName = g.User.LastName,
                    CoordinatorFirstName = g.User.Coordinator.FirstName,
                    CoordinatorLastName = g.User.Coordinator.LastName,
                    g.User.TerminationDate,
                    Steps = g.GoalSteps.Select(s => new
                    {
                        s.Id,
                        s.Step,
                        s.StepOrder,
                        s.SerializedStatus,
                    }).ToList(),
                }).ToListAsync();

                // A null serialized status becomes GoalStatus.NotStarted, and a null step status
                // becomes GoalStepStatus.NotStarted. The nested User and Coordinator objects are
                // always created, carrying only names and the owner's termination date, and
                // FirstOrDefault yields null for an empty result.
                return goals.Select(g => new Goal
                {
                    Id = g.Id,
                    UserId = g.UserId,
                    Value = g.Value,
                    Outcome = g.Outcome,
                    CompleteByDate = g.CompleteByDate,
                    DateStarted = g.DateStarted,
                    DateCreated = g.DateCreated,
                    Status = g.SerializedStatus != null ? Serializer.Deserialize<GoalStatus>(g.SerializedStatus) : GoalStatus.NotStarted,
                    User = new User
                    {
                        FirstName = g.UserFirstName,
                        LastName = g.UserLastName,
                        TerminationDate = g.TerminationDate,
                        Coordinator = new User
                        {
                            FirstName = g.CoordinatorFirstName,
                            LastName = g.CoordinatorLastName,
                        }
                    },
                    Steps = g.Steps.Select(s => new GoalStep
                    {
                        Id = s.Id,
                        Step = s.Step,
                        StepOrder = s.StepOrder,
                        Status = s.SerializedStatus != null ? Serializer.Deserialize<GoalStepStatus>(s.SerializedStatus) : GoalStepStatus.NotStarted,
                    }).ToList(),
                }).FirstOrDefault();
            }
        }

        #endregion Goals

        #region Progress notes

        /// <summary>
        /// Returns id and name for every client, terminated or not, in no set order.
        /// </summary>
        public async Task<List<User>> GetClientsForProgressNotes()
        {
            // Returns all clients
            using (var db = new RaldalioDevDB())
                return await db.Users.Where(c => c.Role.RoleType == RoleType.Client).Select(c => new User
                {
                    Id = c.Id,
                    FirstName = c.FirstName,
                    LastName = c.LastName
                }).ToListAsync();
        }

        /// <summary>
        /// Open means DateClosed still holds DateTime.MinValue, the value used here for a note that
        /// has not been closed. Open and Closed lists are sorted newest created first, while a null
        /// or any other status returns all notes sorted by the note's Date instead.
        /// </summary>
        public async Task<List<ProgressNote>> GetProgressNotesAsync(ReportFormStatus? status)
        {
            // Exactly one of the three queries below runs, chosen by status.
            using (var db = new RaldalioDevDB())
            {
                if (status.HasValue && status == ReportFormStatus.Open)
                    return await db.ProgressNotes.Where(p => p.DateClosed == DateTime.MinValue).OrderByDescending(p => p.DateCreated).Select(p => new ProgressNote().MapItem(p)).ToListAsync();
                else if (status.HasValue && status == ReportFormStatus.Closed)
                    return await db.ProgressNotes.Where(p => p.DateClosed != DateTime.MinValue).OrderByDescending(p => p.DateCreated).Select(p => new ProgressNote().MapItem(p)).ToListAsync();
                else
                    return await db.ProgressNotes.OrderByDescending(p => p.Date).Select(p => new ProgressNote().MapItem(p)).ToListAsync();
            }
        }

        #endregion Progress notes

        #region Staff reviews

        /// <summary>
        /// Staff means any user whose role type is not Client. Terminated staff are included, with
        /// their employment and termination dates, so callers can filter by those dates.
        /// </summary>
        public async Task<List<User>> GetStaffForStaffReviews()
        {
            using (var db = new RaldalioDevDB())
                return await db.Users.Where(u => u.Role.RoleType != RoleType.Client).Select(u => new User
                {
                    Id = u.Id,
                    FirstName = u.FirstName,
                    LastName = u.LastName,
                    UserId = u.UserId,
                    EmploymentStartDate = u.EmploymentStartDate,
                    TerminationDate = u.TerminationDate,
                    Role = new Role
                    {
                        RoleType = u.Role.RoleType
                    }
                }).ToListAsync();
        }

        /// <summary>
        /// Open and closed reviews are split on DateClosed equal to DateTime.MinValue, as with
        /// progress notes. Every branch groups reviews by StaffId and lists each staff member's
        /// reviews from newest created to oldest; a null or other status returns all reviews.
        /// </summary>
        public async Task<List<StaffReview>> GetStaffReviewsAsync(ReportFormStatus? status)
        {
            // Exactly one of the three queries below runs, chosen by status.
            using (var db = new RaldalioDevDB())
            {
                // Handles the Open case: only reviews whose DateClosed still holds
                // DateTime.MinValue.
                if (status.HasValue && status == ReportFormStatus.Open)
                    return await db.StaffReviews.Where(r => r.DateClosed == DateTime.MinValue).OrderBy(r => r.StaffId).ThenByDescending(r => r.DateCreated).Select(r => new StaffReview().MapItem(r)).ToListAsync();
                else if (status.HasValue && status == ReportFormStatus.Closed)
                    return await db.StaffReviews.Where(r => r.DateClosed != DateTime.MinValue).OrderBy(r => r.StaffId).ThenByDescending(r => r.DateCreated).Select(r => new StaffReview().MapItem(r)).ToListAsync();
                else
                    return await db.StaffReviews.OrderBy(r => r.StaffId).ThenByDescending(r => r.DateCreated).Select(r => new StaffReview().MapItem(r)).ToListAsync();
            }
        }

        #endregion Staff reviews
    }

}
