/*
 * Maps logins to the Logins table keyed by LoginId, with required username and password columns
 * and a collection of mobiles.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class LoginMap : EntityTypeConfiguration<LoginEntity>
    {
        public LoginMap()
        {
            ToTable("Logins");
            HasKey(p => p.LoginId);
            // The unique index IX_Username stops two logins from sharing a username.
            Property(p => p.Username).HasMaxLength(40).IsRequired().HasColumnAnnotation(IndexAnnotation.AnnotationName,
              new IndexAnnotation(new IndexAttribute("IX_Username", 1) { IsUnique = true }));
            Property(p => p.Password).HasMaxLength(100).IsRequired();

            // Each mobile requires a login through LoginId.
            HasMany(p => p.Mobiles).WithRequired(p => p.Login).HasForeignKey(p => p.LoginId);
        }
    }
}
