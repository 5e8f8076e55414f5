/*
 * Entity Framework mapping that stores UserPermissionsEntity in table permissionsusers and sets Id
 * as its primary key.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class UserPermissionsMap : EntityTypeConfiguration<UserPermissionsEntity>
    {
        public UserPermissionsMap()
        {
            ToTable("permissionsusers");

            HasKey(p => p.Id);
        }
    }
}
