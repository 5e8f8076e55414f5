/*
 * Aligns each staff user's review records with dates computed from their employment start: reviews
 * at 30, 60 and 90 days, then one for each anniversary up to today. Existing reviews of a type are
 * matched in date order to the computed dates and moved to them. New records are created only for
 * dates without a match. All changes are tracked on one context and saved in a single call at the
 * end.
 */
using Raldalio.WCF.Contracts;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Raldalio.Entity.Items;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Utilities;
using System;
using System.Linq.Expressions;
using System.IO;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Forms;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        public async Task GenerateStaffReviewsAsync()
        {
            using (var db = DbContextFactory.Create())
            {
                // Read once, so every user's anniversary loop uses the same cutoff.
                DateTime today = DateTime.Today;

                // Get all applicable Staff
                var users = await db.Users.Where(u =>
                    u.Role.RoleType.HasFlag(RoleType.Staff) &&
                    u.EmploymentStartDate.HasValue).ToListAsync();

                foreach (var user in users)
                {
                    // Value is present because the query above keeps only users with a start date.
                    DateTime start = user.EmploymentStartDate.Value;
                    // Calculate base review dates
                    var reviewDates = new List<(DateTime, StaffReviewType)>
                    {
                        (start.AddDays(30), StaffReviewType.Q1),
                        (start.AddDays(60), StaffReviewType.Q2),
                        (start.AddDays(90), StaffReviewType.Q3)
                    };

                    // Add yearly reviews from 1 year onward
                    for (DateTime anniv = start.AddYears(1); anniv <= today; anniv = anniv.AddYears(1))
                    {
                        // An anniversary falling exactly on today is included, so a user who
                        // started two years and one day ago gets two Yearly entries.
                        reviewDates.Add((anniv, StaffReviewType.Yearly));
                    }

                    // Load existing reviews for this user sorted by date ascending
                    var existingReviewsByType = (await db.StaffReviews
                        .Where(r => r.UserId == user.Id)
                        .OrderBy(r => r.ReviewDate)
                        .ToListAsync()).GroupBy(r => r.ReviewType).ToDictionary(g => g.Key, g => new Queue<StaffReviewEntity>(g));

                    foreach (var (reviewDate, type) in reviewDates)
                    {
                        // Queues are in ascending date order, so the nth-oldest record of a type
                        // takes the nth computed date. Records beyond the computed count are left
                        // untouched.
                        if (existingReviewsByType.TryGetValue(type, out var queue) && queue.Any())
                        {
                            // Reuse the earliest review of this type
                            var reviewToUpdate = queue.Dequeue();

                            reviewToUpdate.ReviewDate = reviewDate;
                            // Marks the whole row as changed, so the save writes every column and
                            // not only ReviewDate.
                            db.Entry(reviewToUpdate).State = EntityState.Modified;
                        }
                        else
                        {
                            // Else, create new
                            db.StaffReviews.Add(new StaffReviewEntity
                            {
                                UserId = user.Id,
                                ReviewType = type,
                                ReviewDate = reviewDate,
                                CompletedDate = DateTime.MinValue,
                            });
                        }
                    }
                }

                // Save all changes
                await db.SaveChangesAsync();
            }
        }
    }
}
