using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class MediaConsentMap : EntityTypeConfiguration<MediaConsentEntity>
    {
        public MediaConsentMap()
        {
            ToTable("MediaConsents");
            HasKey(p => p.Id);
            HasRequired(p => p.User).WithMany(u => u.MediaConsents).HasForeignKey(p => p.UserId);
        }
    }
}
