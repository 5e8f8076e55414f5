/*
 * Entity Framework mapping that stores GeneralPermissionsEntity in table permissionsgeneral and
 * sets Id as its primary key.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class GeneralPermissionsMap : EntityTypeConfiguration<GeneralPermissionsEntity>
    {
        public GeneralPermissionsMap()
        {
            ToTable("permissionsgeneral");

            HasKey(p => p.Id);
        }
    }
}
