/*
 * Maps ChoiceControlDomainItemEntity to the DomainItemChoiceControl table, leaving the key and
 * columns to Entity Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class ChoiceControlDomainItemMap
        : EntityTypeConfiguration<ChoiceControlDomainItemEntity>
    {
        public ChoiceControlDomainItemMap()
        {
            ToTable("DomainItemChoiceControl");
        }
    }
}
