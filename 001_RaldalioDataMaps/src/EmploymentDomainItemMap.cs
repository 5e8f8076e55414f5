/*
 * Maps EmploymentDomainItemEntity to the DomainItemEmployment table, leaving the key and columns
 * to Entity Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class EmploymentDomainItemMap
        : EntityTypeConfiguration<EmploymentDomainItemEntity>
    {
        public EmploymentDomainItemMap()
        {
            ToTable("DomainItemEmployment");
        }
    }
}
