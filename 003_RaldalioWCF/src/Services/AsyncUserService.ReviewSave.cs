/*
 * Saves a staff review and then schedules that user's next review. The review is inserted when new
 * or updated when not, and saved first so that the follow-up lookup sees it. The latest completed
 * review then sets the next type and date from the user's employment start. The saved review's id
 * is returned.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;

using Raldalio.WCF.Contracts;

using Raldalio.Data;

using Raldalio.Entity;
using Raldalio.Entity.Entity;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        #region Review

        public async Task<int> SaveStaffReviewAsync(Raldalio.Entity.Items.StaffReview review)
        {
            var entity = Mapper.MapStaffReview(review);

            using (var db = DbContextFactory.Create())
            {
                // An Id of 0 marks a new row; Entity Framework fills in the generated Id on save,
                // and that Id is what gets returned.
                if (entity.Id == 0)
                {
                    db.StaffReviews.Add(entity);
                }
                else
                {
                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                }

                await db.SaveChangesAsync();

                // Reviews whose CompletedDate is still DateTime.MinValue count as not completed
                // and are skipped.
                var lastCompletedReview = await db.StaffReviews
                    .Where(r => r.UserId == entity.UserId && r.CompletedDate != DateTime.MinValue)
                    .OrderByDescending(r => r.ReviewDate)
                    .FirstOrDefaultAsync();

                var user = await db.Users
                    .Where(u => u.Id == entity.UserId)
                    .Select(u => new { u.Id, u.EmploymentStartDate })
                    .FirstOrDefaultAsync();

                // Without a completed review or a known employment start date, no follow-up is
                // created.
                if (lastCompletedReview != null && user != null && user.EmploymentStartDate != null)
                {

                    // The next type is one above the last, capped at 3, so after a type-3 review
                    // the next is type 3 again.
                    var nextReview = new StaffReviewEntity
                    {
                        UserId = entity.UserId,
                        ReviewType = (Shared.Enums.Forms.StaffReviewType)((int)lastCompletedReview.ReviewType < 3 ? (int)lastCompletedReview.ReviewType + 1 : 3)
                    };

                    if ((int)nextReview.ReviewType < 2)
                    {
                        // For example, a next type of 1 gives a date three months after the
                        // employment start.
                        nextReview.ReviewDate = user.EmploymentStartDate.Value.AddMonths((int)nextReview.ReviewType + 2);
                    }
                    else
                    {
                        var d = user.EmploymentStartDate.Value;
                        // The date steps through yearly anniversaries to the first one on or after
                        // completion: a start of 1 Mar 2015 and a completion of 10 May 2017 give 1
                        // Mar 2018.
                        while (d < lastCompletedReview.CompletedDate)
                        {
                            d = d.AddYears(1);
                        }
                        nextReview.ReviewDate = d;
                    }

                    // A follow-up already stored with that type and date, such as one made by an
                    // earlier save of this review, is not added again.
                    if (!await db.StaffReviews.AnyAsync(r => r.UserId == nextReview.UserId && r.ReviewType == nextReview.ReviewType && r.ReviewDate == nextReview.ReviewDate))
                    {
                        db.StaffReviews.Add(nextReview);
                        await db.SaveChangesAsync();
                    }
                }


                return entity.Id;
            }
        }

        #endregion
    }
}
