/*
 * Reads one staff review by id from the database and returns it as a detached item carrying the
 * reviewer's full name and the review's documents, using a fresh context per call.
 */
using Raldalio.Data;
using Raldalio.Entity.Items;
using Raldalio.WCF.Contracts;
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        #region Staff Reviews
        /// <summary>
        /// Returns null when no review has the given id.
        /// </summary>
        public async Task<Raldalio.Entity.Items.StaffReview> GetStaffReview(int id)
        {
            // The query is awaited inside the using block so the context is still open while the
            // query runs.
            using (var db = DbContextFactory.Create())
            {
                // The Select projection fills Documents itself, and FullName joins first and last
                // name with one space, so "Ana" and "Lee" give "Ana Lee".
                return await db.StaffReviews
                    .Include(e => e.Documents)
                    .Where(e => e.Id == id)
                    .Select(e => new Raldalio.Entity.Items.StaffReview
                    {
                        Id = e.Id,
                        UserId = e.UserId,
                        FullName = e.User.FirstName + " " + e.User.LastName,
                        ReviewType = e.ReviewType,
                        ReviewDate = e.ReviewDate,
                        CompletedDate = e.CompletedDate,
                        Documents = e.Documents.Select(d => new Raldalio.Entity.Items.StaffReviewDocument
                        {
                            Id = d.Id,
                            FileName = d.FileName,
                            FilePath = d.FilePath,
                            FileType = d.FileType,
                            FileCategory = d.FileCategory,
                            Date = d.Date
                        }).ToList()
                    }).FirstOrDefaultAsync();
            }
        }
        #endregion
    }
}
