/*
 * Reads and updates staff reviews, progress notes, routines, exits, houses, leave adjustments and
 * user login or termination fields. Each method opens its own RaldalioDevDB context from
 * DbContextFactory inside a using block, so no state is shared between calls. Reads run an Entity
 * Framework query, often with AsNoTracking and Include, load it with ToList and convert each
 * entity with Mapper before the context is disposed. Writes change entities and call SaveChanges.
 * CalculateStaffReviews finds resident users who have no review yet, schedules one from their
 * employment start date and passes the mapped user to UpdateReviews.
 */
#region namespaces

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Xml.Serialization;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared;
using Raldalio.Shared.Enums;
using Raldalio.Shared.Enums.Administration;
using System.Data.Entity;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Data;
using Raldalio.Shared.Enums.Forms;
using Raldalio.WCF.Contracts;

#endregion

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// Our user service will control logging in, adding, updating, and removing users. It will
    /// also control settings per user.
    /// </summary>
    public partial class UserService : IUserContract
    {

        /// <summary>
        /// Gets all staff reviews in the database
        /// </summary>
        /// <returns>List of StaffReview items</returns>
        public List<StaffReview> GetAllStaffReviews()
        {
            List<StaffReview> results = null;
            // Instantiate our LINQ datacontext

            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // AsNoTracking loads rows read-only, and Include loads each review's User in the
                // same query so Mapper can read it. No filter or ordering is applied, so completed
                // reviews and reviews of terminated users are included.
                IQueryable<StaffReviewEntity> items = db.StaffReviews.AsNoTracking().Include(p => p.User);

                if (items != null)
                {
                    // ToList runs the query first, so Mapper works on loaded entities in memory
                    // rather than inside the SQL query; the same pattern is used throughout the
                    // file.
                    results = items.ToList().Select(p =>
                    {
                        return Mapper.MapStaffReview(p);
                    }).ToList();
                }
            }

            return results;
        }

        /// <summary>
        /// Gets the database using the reviewerID and their rank to return all staff reviews that the person is allowed to see.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="userRank">The user rank.</param>
        /// <returns>List of StaffReview items</returns>
        public List<StaffReview> GetStaffReviews(int userId, int userRank)
        {
            List<StaffReview> results = null;
            // Instantiate our LINQ datacontext

            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // Keeps only reviews whose CompletedDate is still DateTime.MinValue, whose subject
                // has no termination date or one today or later, and whose subject either ranks
                // below the caller or is the caller. The rank test excludes rank 1 entirely. For
                // example, with userRank 3, a rank 2 user's review is returned, but rank 1 and
                // rank 3 users' reviews are not, unless the rank 3 user is the caller.
                IQueryable<StaffReviewEntity> items = db.StaffReviews.AsNoTracking().Include(p => p.User).Where(p => p.CompletedDate == DateTime.MinValue &&
                                                                                                                    ((DateTime.Today <= p.User.TerminationDate) || (p.User.TerminationDate == null || p.User.TerminationDate == DateTime.MinValue)) &&
                                                                                                                    ((p.User.Role.Rank != 1 && p.User.Role.Rank < userRank) || p.User.Id == userId));
                if (items != null)
                {
                    results = items.ToList().Select(p =>
                    {
                        return Mapper.MapStaffReview(p);
                    }).ToList();
                }
            }

            return results;
        }

        /// <summary>
        /// Gets  staff reviews by user id.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns></returns>
        public List<StaffReview> GetStaffReviewsByUser(int userId)
        {
            List<StaffReview> results = null;
            // Instantiate our LINQ datacontext

            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // Unlike the other review queries this one has no AsNoTracking and no completion
                // filter, so it returns every review of the user, completed or not.
                IQueryable<StaffReviewEntity> items = db.StaffReviews.Include(p => p.User).Where(p => p.UserId == userId);

                if (items != null)
                {
                    results = items.ToList().Select(p =>
                    {
                        return Mapper.MapStaffReview(p);
                    }).ToList();
                }
            }

            return results;
        }

        public void ActivateUser(bool activate, int id)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // Single throws if no user has this id. The user's Login is loaded with Include
                // because both flags below are set on it, and a user without a Login would throw
                // on the next line.
                UserEntity user = db.Users.Include(p => p.Login).Single(p => p.Id == id);
                user.Login.PCActive = activate;
                // The temporary-password flag is cleared whether the account is being activated or
                // deactivated.
                user.Login.UsingTempPassword = false;

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Gets the progress notes.
        /// </summary>
        /// <param name="id">The user id.</param>
        /// <returns></returns>
        public List<ProgressNote> GetProgressNotes(int id)
        {
            List<ProgressNote> results = null;

            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // The author is included for mapping. No ordering is applied, so notes come back
                // in whatever order the database returns.
                IQueryable<ProgressNoteEntity> notes = db.Notes
                    .Include(p => p.AuthorObj)
                    .Where(p => p.UserId == id);

                if (notes != null)
                {
                    results = notes.ToList().Select(p =>
                    {
                        return Mapper.MapProgressNote(p);
                    }).ToList();
                }
            }

            return results;
        }

        /// <summary>
        /// Gets the routine.
        /// </summary>
        /// <param name="id">The user id.</param>
        /// <returns></returns>
        public List<Routine> GetRoutine(int id)
        {
            List<Routine> results = null;

            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // Returns every routine of the user as detached, read-only entities; GetRoutines
                // below runs the same query with tracking on.
                IQueryable<RoutineEntity> routines = db.Routines.Where(p => p.UserId == id).AsNoTracking();

                if (routines != null)
                {
                    results = routines.ToList().Select(p =>
                    {
                        return Mapper.MapRoutine(p);
                    }).ToList();
                }
            }

            return results;
        }

        public List<Exit> GetLatestExits()
        {
            List<Exit> results = null;

            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // Returns every exit row with its user and service code. There is no date filter,
                // ordering or limit.
                IQueryable<ExitEntity> exits = db.Exits.Include(p => p.User).Include(p => p.ServiceCode).AsNoTracking();

                if (exits != null)
                {
                    results = exits.ToList().Select(p =>
                    {
                        return Mapper.MapExit(p);
                    }).ToList();
                }
            }

            return results;
        }

        public List<ProgressNote> GetAllProgressNotes()
        {
            List<ProgressNote> results = null;

            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // Loads all notes of all users, with author and subject, newest Date first.
                IOrderedQueryable<ProgressNoteEntity> notes = db.Notes
                    .Include(p => p.AuthorObj)
                    .Include(p => p.User)
                    .OrderByDescending(p => p.Date);

                if (notes != null)
                {
                    results = notes.ToList().Select(p =>
                    {
                        return Mapper.MapProgressNote(p);
                    }).ToList();
                }
            }

            return results;
        }

        public List<ProgressNote> GetProgressNotesByDate(DateTime minimum, DateTime maximum)
        {
            List<ProgressNote> results = null;

            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // Both bounds are inclusive. If minimum is later than maximum, the list is empty;
                // the descending order still applies after the Where.
                IQueryable<ProgressNoteEntity> notes = db.Notes.Include(p => p.AuthorObj)
                    .Include(p => p.User)
                    .OrderByDescending(p => p.Date)
                    .Where(p => p.Date >= minimum && p.Date <= maximum);

                if (notes != null)
                {
                    results = notes.ToList().Select(p =>
                    {
                        return Mapper.MapProgressNote(p);
                    }).ToList();
                }
            }

            return results;
        }

        public List<ProgressNote> GetProgressNotesByAmount(int userId, int skip, int take)
        {
            List<ProgressNote> results = null;

            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // The user's whole note list is loaded before Skip and Take, so paging runs in
                // memory on the newest-first list. For example, skip 10 and take 5 return the 11th
                // to 15th newest notes. A negative skip acts as 0, and a take of 0 or less gives
                // an empty list.
                IEnumerable<ProgressNoteEntity> notes = db.Notes
                    .Include(p => p.AuthorObj)
                    .Include(p => p.User)
                    .OrderByDescending(p => p.Date)
                    .Where(p => p.UserId == userId)
                    .ToList()
                    .Skip(skip)
                    .Take(take);

                if (notes != null)
                {
                    results = notes.ToList().Select(p =>
                    {
                        return Mapper.MapProgressNote(p);
                    }).ToList();
                }
            }

            return results;
        }

        public void SetTerminationDate(int id, DateTime terminationDate)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // Single throws when the id is missing. The stored date is what GetStaffReviews
                // compares against today to hide terminated users' reviews.
                UserEntity user = db.Users.Single(p => p.Id == id);
                user.TerminationDate = terminationDate;

                db.SaveChanges();
            }
        }

        public int CalculateStaffReviews()
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // Only users whose role carries the Resident flag are loaded, with Role included
                // for the repeated flag test below.
                List<UserEntity> users = db.Users.Include(p => p.Role).Where(p => p.Role.RoleType.HasFlag(RoleType.Resident)).ToList();

                foreach (UserEntity user in users)
                {
                    // add staff reviews
                    if (user.Role.RoleType.HasFlag(RoleType.Resident))
                    {
                        // A user gets a review here only if they have a start date and no review
                        // of any kind yet, so running this again adds nothing for users already
                        // handled.
                        if (user.EmploymentStartDate.HasValue && !db.StaffReviews.Any(p => p.UserId == user.Id))
                        {
                            DateTime startDate = user.EmploymentStartDate.Value;
                            DateTime reviewDate = startDate;
                            StaffReviewEntity review = null;

                            // Today's age of employment chooses the review type, and the loop
                            // steps forward from the start date in that type's interval until it
                            // reaches today or later. A start date 10 days ago gives start+30,
                            // type 30. If the start date is today or in the future, the loop never
                            // runs and the review falls on the start date.
                            if (DateTime.Today <= startDate.AddDays(30D))
                            {
                                while (reviewDate < DateTime.Today)
                                {
                                    reviewDate = reviewDate.AddDays(30D);
                                }

                                review = new StaffReviewEntity
                                    {
                                        ReviewDate = reviewDate,
                                        ReviewType = StaffReviewType.StaffReviewType30,
                                        UserId = user.Id,
                                        User = user
                                    };
                            }
                            else if (DateTime.Today <= startDate.AddDays(60D))
                            {
                                // A start 45 days ago lands in this branch, and one 60-day step
                                // gives start+60 with type 59.
                                while (reviewDate < DateTime.Today)
                                {
                                    reviewDate = reviewDate.AddDays(60D);
                                }
                                review = new StaffReviewEntity
                                    {
                                        ReviewDate = reviewDate,
                                        ReviewType = StaffReviewType.StaffReviewType59,
                                        UserId = user.Id,
                                        User = user
                                    };
                            }
                            else if (DateTime.Today <= startDate.AddDays(90D))
                            {
                                // A start 80 days ago lands here, and one 90-day step gives
                                // start+90 with type 89.
                                while (reviewDate < DateTime.Today)
                                {
                                    reviewDate = reviewDate.AddDays(90D);
                                }
                                review = new StaffReviewEntity
                                    {
                                        ReviewDate = reviewDate,
                                        ReviewType = StaffReviewType.StaffReviewType89,
                                        UserId = user.Id,
                                        User = user
                                    };
                            }
                            else
                            {
                                // Steps in whole years, so a start 400 days ago gives start plus
                                // two years with the annual type.
                                while (reviewDate < DateTime.Today)
                                {
                                    reviewDate = reviewDate.AddYears(1);
                                }
                                review = new StaffReviewEntity
                                    {
                                        ReviewDate = reviewDate,
                                        ReviewType = StaffReviewType.StaffReviewTypeAnnual,
                                        UserId = user.Id,
                                        User = user
                                    };
                            }
                            // The review is only added to the tracked user's collection. This
                            // context never calls SaveChanges, so the review reaches storage only
                            // through what UpdateReviews does with the mapped user.
                            user.StaffReviews.Add(review);
                            // MapUser leaves StaffReviews out, so the new review is handed over here.
                            User reviewed = Mapper.MapUser(user);
                            reviewed.StaffReviews = user.StaffReviews.Select(p => Mapper.MapStaffReview(p)).ToList();
                            UpdateReviews(reviewed);
                        }
                    }
                }

            // The count is the number of resident users examined, not the number of reviews
            // created.
            return users.Count;
        }
    }
    public List<House> GetClientHouses()
    {
        List<House> results = null;
        using (RaldalioDevDB db = DbContextFactory.Create())
        {
            // Loads every house read-only. The second ToList below copies the list before mapping.
            List<HouseEntity> items = db.Houses.AsNoTracking().ToList();

            if (items != null)
            {
                results = items.ToList().Select(p =>
                {
                    return Mapper.MapHouse(p);
                }).ToList();
            }
        }
        return results;
    }
    public void AddClientHouse (House house)
    {
        // The contract object is mapped to an entity before the context opens. Add followed by
        // SaveChanges inserts it as a new row.
        HouseEntity hMap = Mapper.MapHouse(house);
        using (RaldalioDevDB db = DbContextFactory.Create())
        {
            db.Houses.Add(hMap);
            db.SaveChanges();
        }
    }
    public House GetHouse (int id)
    {
        House results = null;
        using (RaldalioDevDB db = DbContextFactory.Create())
        {
            // SingleOrDefault gives null when no house has this id, which makes the method return
            // null; it throws if more than one row matches.
            HouseEntity items = db.Houses.AsNoTracking().SingleOrDefault(p => p.Id == id);

            if (items != null)
            {
                    results = Mapper.MapHouse(items);
            }
        }
        return results;
    }
    /// <summary>
    /// The adjustments entered by hand on the leave balances of user id, oldest first.
    /// </summary>
    public List<LeaveAdjustment> GetManualAdjustments(int id)
    {
        using (RaldalioDevDB db = DbContextFactory.Create())
        {
            // Matches through the adjustment's LeaveBalance owner rather than a user id on the
            // adjustment itself, and keeps only rows flagged as manual. The first ToList runs the
            // query so the mapping happens in memory.
            return db.LeaveAdjustments.Where(p => p.ManualAdjustment && p.LeaveBalance.UserId == id).OrderBy(p => p.DateAdjusted).ToList()
                .Select(p => Mapper.MapLeaveAdjustment(p)).ToList();
        }
    }
    /// <summary>
    /// Gets all routines belonging to this id.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public List<Routine> GetRoutines(int id)
    {
        // Starts as an empty list, so callers get an empty list rather than null when the user has
        // no routines.
        List<Routine> routines = new List<Routine>();
        using (RaldalioDevDB db = DbContextFactory.Create())
        {
            // Same filter as GetRoutine, but without AsNoTracking, so the context tracks the
            // loaded entities until it is disposed.
            IQueryable<RoutineEntity> results = db.Routines.Where(p => p.UserId == id);

            if (results != null)
            {
                routines = results.ToList().Select(p => { return Mapper.MapRoutine(p); }).ToList();
            }
        }
        return routines;
    }
}
}
