using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class NoConsentMap : EntityTypeConfiguration<NoConsentEntity>
    {
        public NoConsentMap()
        {
            ToTable("NoConsents");
            HasKey(p => p.Id);
            HasRequired(p => p.User).WithMany(u => u.NoConsents).HasForeignKey(p => p.UserId);
        }
    }
}
