/*
 * Maps EmotionalBehaviourWellbeingDomainItemEntity to the DomainItemEmotionalBehaviourWellbeing
 * table, leaving the key and columns to Entity Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class EmotionalBehaviourWellbeingDomainItemMap
        : EntityTypeConfiguration<EmotionalBehaviourWellbeingDomainItemEntity>
    {
        public EmotionalBehaviourWellbeingDomainItemMap()
        {
            ToTable("DomainItemEmotionalBehaviourWellbeing");
        }
    }
}
