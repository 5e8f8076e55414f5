/*
 * Domain item for the physical-health section; DomianId and Domain point to the owning section,
 * Type classifies the item, and Clone returns ShallowCopyEntity's copy.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class PhysicalHealthDomainItemEntity : DomainItemEntity
    {
        public PhysicalHealthDomainItemEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int DomianId { get; set; }

        public PhysicalHealthDomainEntity Domain { get; set; }

        public Raldalio.Shared.Enums.NeedsAndRisk.PhysicalHealthType Type { get; set; }
    }
}
