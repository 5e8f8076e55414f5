/*
 * Entity Framework mapping that stores FormsPermissionsEntity in table permissionsforms and sets
 * Id as its primary key.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class FormsPermissionsMap : EntityTypeConfiguration<FormsPermissionsEntity>
    {
        public FormsPermissionsMap()
        {
            ToTable("permissionsforms");

            HasKey(p => p.Id);
        }
    }
}
