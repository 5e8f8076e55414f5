/*
 * Domain item for the employment section; DomianId and Domain point to the owning section, Type
 * classifies the item, and Clone returns ShallowCopyEntity's copy.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class EmploymentDomainItemEntity : DomainItemEntity
    {
        public EmploymentDomainItemEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int DomianId { get; set; }

        public EmploymentDomainEntity Domain { get; set; }

        public Raldalio.Shared.Enums.NeedsAndRisk.EmploymentDomainType Type { get; set; }
    }
}
