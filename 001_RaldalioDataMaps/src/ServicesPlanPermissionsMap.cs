/*
 * Entity Framework mapping that stores ServicesPermissionsEntity in table permissionsservices and
 * sets Id as its primary key.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class ServicesPlanPermissionsMap : EntityTypeConfiguration<ServicesPermissionsEntity>
    {
        public ServicesPlanPermissionsMap()
        {
            ToTable("permissionsservices");

            HasKey(p => p.Id);
        }
    }
}
