/*
 * Entity Framework mapping that stores PersonalPlanPermissionsEntity in table
 * permissionspersonalplan and sets Id as its primary key.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class PersonalPlanPermissionsMap : EntityTypeConfiguration<PersonalPlanPermissionsEntity>
    {
        public PersonalPlanPermissionsMap()
        {
            ToTable("permissionspersonalplan");

            HasKey(p => p.Id);
        }
    }
}
