/*
 * Maps client review forms to the formClientReview table, each owning many documents.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class ClientReviewFormMap : EntityTypeConfiguration<ClientReviewFormEntity>
    {
        public ClientReviewFormMap()
        {
            ToTable("formClientReview");
            // Every document must belong to a client review through ClientReviewId.
            HasMany(p => p.Documents).WithRequired(p => p.ClientReview).HasForeignKey(p => p.ClientReviewId);

        }
    }
}
