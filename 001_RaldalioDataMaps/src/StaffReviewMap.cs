/*
 * Maps staff reviews to StaffReviews by Id, with a collection of documents attached to each
 * review.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    class StaffReviewMap : EntityTypeConfiguration<StaffReviewEntity>
    {
        public StaffReviewMap()
        {
            HasKey(p => p.Id);
            ToTable("StaffReviews");

            // Each document row requires a StaffReviewId pointing to an existing review.
            HasMany(p => p.Documents)
                .WithRequired(p => p.StaffReview)
                .HasForeignKey(p => p.StaffReviewId);
        }
    }
}
