/*
 * Gathers one user's MyLife record: the UserEntity, keyed by UserId, and one entity for each of
 * eight life domains, each holding its own list of domain items. HasRisks walks those domain item
 * lists to tell whether any risk has been recorded anywhere in the record, and Clone returns
 * EntityHelper.ShallowCopyEntity's copy.
 */
using System.Linq;

namespace Raldalio.Entity.Entity
{
    public class MyLifeEntity
    {
        public MyLifeEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int UserId { get; set; }

        public UserEntity User { get; set; }

        public ChoiceControlDomainEntity ChoiceControlDomain { get; set; }

        public CommunitySocialDomainEntity CommunitySocialDomain { get; set; }

        public CulturalRelationshipsDomainEntity CulturalRelationshipsDomain { get; set; }

        public DailyLivingDomainEntity DailyLivingDomain { get; set; }

        public EmotionalBehaviourWellbeingDomainEntity EmotionalBehaviourWellbeingDomain { get; set; }

        public EmploymentDomainEntity EmploymentDomain { get; set; }

        public LivingSituationDomainEntity LivingSituationDomain { get; set; }

        public PhysicalHealthDomainEntity PhysicalHealthDomain { get; set; }

        /// <summary>
        /// Checks the eight domains in a fixed order and returns true at the first one holding an
        /// item whose Risks count is above zero. For example, if ChoiceControlDomain has two items
        /// with no risks and CommunitySocialDomain has one item with two risks, it returns true at
        /// the second check and never reads the other six. Empty Items lists count as no risk. Each
        /// domain, its Items list and every item's Risks list must be set, since all are
        /// dereferenced without checks.
        /// </summary>
        public bool HasRisks()
        {
            if (ChoiceControlDomain.Items.Where(p => p.Risks.Count > 0).ToList().Count > 0)
            {
                return true;
            }

            if (CommunitySocialDomain.Items.Where(p => p.Risks.Count > 0).ToList().Count > 0)
            {
                return true;
            }

            if (CulturalRelationshipsDomain.Items.Where(p => p.Risks.Count > 0).ToList().Count > 0)
            {
                return true;
            }

            if (DailyLivingDomain.Items.Where(p => p.Risks.Count > 0).ToList().Count > 0)
            {
                return true;
            }

            if (EmotionalBehaviourWellbeingDomain.Items.Where(p => p.Risks.Count > 0).ToList().Count > 0)
            {
                return true;
            }

            if (EmploymentDomain.Items.Where(p => p.Risks.Count > 0).ToList().Count > 0)
            {
                return true;
            }

            if (LivingSituationDomain.Items.Where(p => p.Risks.Count > 0).ToList().Count > 0)
            {
                return true;
            }

            if (PhysicalHealthDomain.Items.Where(p => p.Risks.Count > 0).ToList().Count > 0)
            {
                return true;
            }

            return false;
        }
    }
}
