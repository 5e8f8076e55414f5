/*
 * Maps administration permission entities to the permissionsadministration table keyed by Id;
 * RoleMap ties each row one-to-one to a role.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class AdministrationPermissionsMap : EntityTypeConfiguration<AdministrationPermissionsEntity>
    {
        public AdministrationPermissionsMap()
        {
            ToTable("permissionsadministration");
            HasKey(p=>p.Id);
        }
    }
}
