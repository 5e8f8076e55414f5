using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    /// <summary>
    /// Maps roles to the Roles table and binds eight permission entities to each role one-to-one,
    /// with the role as principal.
    /// </summary>
    public class RoleMap : EntityTypeConfiguration<RoleEntity>
    {
        public RoleMap()
        {           
            ToTable("Roles");
            HasKey(p => p.Id);
            // Value is a required non-Unicode column of at most 50 characters.
            Property(p => p.Value).HasMaxLength(50).IsUnicode(false).IsRequired();
            // Because the role is the principal, each permission row's primary key also serves as
            // its foreign key to the role.
            HasRequired(p => p.AdministrationPermissions)
                .WithRequiredPrincipal(s => s.Role);
            
            HasRequired(p => p.DocumentPermissions)
                .WithRequiredPrincipal(s => s.Role);

            HasRequired(p => p.FormPermissions)
               .WithRequiredPrincipal(s => s.Role);

            HasRequired(p => p.GeneralPermissions)
                .WithRequiredPrincipal(s => s.Role);

            HasRequired(p => p.PersonalPlanPermissions)
                .WithRequiredPrincipal(s => s.Role);

            HasRequired(p => p.RosterPermissions)
              .WithRequiredPrincipal(s => s.Role);

            HasRequired(p => p.ServicePermissions)
              .WithRequiredPrincipal(s => s.Role);

            HasRequired(p => p.UserPermissions)
                .WithRequiredPrincipal(s => s.Role);

        }
    }
}
