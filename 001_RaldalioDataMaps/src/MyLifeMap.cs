/*
 * Entity Framework mapping that stores MyLifeEntity in table MyLife, keyed by UserId, and links it
 * one-to-one to each of eight domain entities.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class MyLifeMap : EntityTypeConfiguration<MyLifeEntity>
    {
        public MyLifeMap()
        {
            ToTable("MyLife");

            HasKey(x => x.UserId);

            // WithRequiredPrincipal makes MyLife the principal and each domain the dependent,
            // whose UserId key is also its foreign key, so a domain row can exist only alongside a
            // MyLife row with the same UserId.
            HasRequired(p => p.EmploymentDomain)
             .WithRequiredPrincipal(p => p.MyLife);

            HasRequired(p => p.DailyLivingDomain)
             .WithRequiredPrincipal(p => p.MyLife);

            HasRequired(p => p.ChoiceControlDomain)
             .WithRequiredPrincipal(p => p.MyLife);

            HasRequired(p => p.LivingSituationDomain)
             .WithRequiredPrincipal(p => p.MyLife);

            HasRequired(p => p.EmotionalBehaviourWellbeingDomain)
             .WithRequiredPrincipal(p => p.MyLife);

            HasRequired(p => p.CommunitySocialDomain)
             .WithRequiredPrincipal(p => p.MyLife);

            HasRequired(p => p.CulturalRelationshipsDomain)
             .WithRequiredPrincipal(p => p.MyLife);

            HasRequired(p => p.PhysicalHealthDomain)
             .WithRequiredPrincipal(d => d.MyLife);
        }
    }
}
