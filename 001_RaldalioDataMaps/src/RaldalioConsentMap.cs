using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class RaldalioConsentMap : EntityTypeConfiguration<RaldalioConsentEntity>
    {
        public RaldalioConsentMap()
        {
            ToTable("RaldalioConsents");
            HasKey(p => p.Id);
            HasRequired(p => p.User).WithMany(u => u.RaldalioConsents).HasForeignKey(p => p.UserId);
        }
    }
}
