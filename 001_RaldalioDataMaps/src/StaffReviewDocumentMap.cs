using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    /// <summary>
    /// A document subtype: its own columns go to "documentsstaffreview", the shared ones to
    /// Documents.
    /// </summary>
    public class StaffReviewDocumentMap : EntityTypeConfiguration<StaffReviewDocumentEntity>
    {
        public StaffReviewDocumentMap()
        {
            ToTable("documentsstaffreview");
        }
    }
}
