/*
 * Entity Framework mapping that stores PropertyMobileEntity in table propertymobiles, with an
 * optional link to a mobile number row.
 */
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class MobilePropertyMap : EntityTypeConfiguration<PropertyMobileEntity>
    {
        public MobilePropertyMap()
        {
            ToTable("propertymobiles");

            // MobileNumberId may be null, and several mobiles may point at the same number row,
            // which has no collection back.
            HasOptional(p => p.MobileNumber)
                .WithMany()
                .HasForeignKey(p => p.MobileNumberId);
        }
    }
}
