using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class AboutMeMap : EntityTypeConfiguration<AboutMeEntitiy>
    {
        public AboutMeMap()
        {
            ToTable("AboutMe");
            // Shares the user's key: UserMap makes it the dependent of a one-to-one with the user.
            HasKey(p => p.UserId);
        }
    }
}
