/*
 * Entity Framework mapping that stores RosterPermissionsEntity in table permissionsroster and sets
 * Id as its primary key.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class RosterPermissionsMap : EntityTypeConfiguration<RosterPermissionsEntity>
    {
        public RosterPermissionsMap()
        {
            ToTable("permissionsroster");

            HasKey(p => p.Id);
        }
    }
}
