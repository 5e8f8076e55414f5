/*
 * Domain item for the living-situation section; DomianId and Domain point to the owning section,
 * Type classifies the item, and Clone returns ShallowCopyEntity's copy.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class LivingSituationDomainItemEntity : DomainItemEntity
    {
        public LivingSituationDomainItemEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int DomianId { get; set; }

        public LivingSituationDomainEntity Domain { get; set; }

        public Raldalio.Shared.Enums.NeedsAndRisk.LivingSituationType Type { get; set; }
    }
}
