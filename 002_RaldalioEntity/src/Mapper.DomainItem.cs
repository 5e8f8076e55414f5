/*
 * Converts domain-item records between an entity form and an item form, with one static method for
 * each direction, covering risks, support needs and several life-area domain items. Each method
 * returns null for null input. Otherwise it builds a new object and copies the scalar fields,
 * including Id, so the result keeps the source's identity. The domain-item mappers call the risk
 * and support-needs mappers once per list element, and C# overload resolution on each element's
 * type picks the direction. Entity-to-item methods pass a null Risks or SupportNeeds through as
 * null, while item-to-entity methods call Select directly and need both lists present.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using System.Linq;

namespace Raldalio.Entity
{
    public static partial class Mapper
    {
        #region Supports & Risks
        /// <summary>
        /// Builds a DomainSupportNeeds from its entity form: null gives null, otherwise each field,
        /// including DomainItemId and Id, is copied one to one.
        /// </summary>
        public static DomainSupportNeeds MapDomainSupportNeeds(DomainSupportNeedsEntity life)
        {
            return life == null
                ? null
                : (new DomainSupportNeeds()
                {
                    DomainItemId = life.DomainItemId,
                    HourRequired = life.HourRequired,
                    HowWillYouBeSupported = life?.HowWillYouBeSupported,
                    WhoWillSupportYou = life?.WhoWillSupportYou,
                    Value = life?.Value,
                    Id = life.Id

                });
        }

        /// <summary>
        /// This is the item-to-entity direction for a risk. The overload below goes the other way,
        /// and the compiler picks between them by the static type of the argument, which is how the
        /// domain-item mappers choose a direction inside their Select lambdas.
        /// </summary>
        public static DomainRiskEntity MapDomainRisk(DomainRisk risk)
        {
            return risk == null
                ? null
                : (new DomainRiskEntity()
                {
                    DomainItemId = risk.DomainItemId,
                    EmergencyProcudures = risk.EmergencyProcudures,
                    RiskProbability = risk.RiskProbability,
                    RiskSeverity = risk.RiskSeverity,
                    SupportGuidance = risk.SupportGuidance,
                    SymptomsToWatchFor = risk.SymptomsToWatchFor,
                    WhatIsTheRisk = risk.WhatIsTheRisk,
                    Trigger = risk.Trigger,
                    Id = risk.Id
                });
        }

        /// <summary>
        /// This is the entity-to-item direction for a risk and mirrors the overload above field for
        /// field, so mapping a risk one way and back gives the same values in the nine fields
        /// copied here.
        /// </summary>
        public static DomainRisk MapDomainRisk(DomainRiskEntity risk)
        {
            return risk == null
                ? null
                : (new DomainRisk()
                {
                    DomainItemId = risk.DomainItemId,
                    EmergencyProcudures = risk?.EmergencyProcudures,
                    RiskProbability = risk.RiskProbability,
                    RiskSeverity = risk.RiskSeverity,
                    SupportGuidance = risk?.SupportGuidance,
                    SymptomsToWatchFor = risk?.SymptomsToWatchFor,
                    WhatIsTheRisk = risk?.WhatIsTheRisk,
                    Trigger = risk?.Trigger,
                    Id = risk.Id
                });
        }

        #endregion

        #region Physical Health

        /// <summary>
        /// Converts a physical health item to its entity. Risks and SupportNeeds are read without a
        /// null check, so LINQ's Select throws ArgumentNullException if either list is null. An
        /// empty list is accepted and maps to a new empty list.
        /// </summary>
        public static PhysicalHealthDomainItemEntity MapPhysicalHealth(PhysicalHealthDomainItem item)
        {
            // Each element is mapped on its own and ToList materialises the result, so the entity
            // gets a new list in source order. For example, two risks in give two DomainRiskEntity
            // objects out, first to first.
            return item == null
                ? null
                : (new PhysicalHealthDomainItemEntity()
                {
                    DomianId = item.DomianId,
                    Background = item.Background,
                    LevelOfSupport = item.LevelOfSupport,
                    TypeOfSupport = item.TypeOfSupport,
                    Type = item.Type,
                    DomainTypes = item.DomainTypes,
                    Risks = item.Risks.Select(p => MapDomainRisk(p)).ToList(),
                    SupportNeeds = item.SupportNeeds.Select(p => MapDomainSupportNeeds(p)).ToList(),
                    Id = item.Id
                });
        }

        /// <summary>
        /// Maps a physical health entity to an item. Here the list mappings use ?., so a null Risks
        /// or SupportNeeds on the entity becomes null on the item rather than an exception or an
        /// empty list.
        /// </summary>
        public static PhysicalHealthDomainItem MapPhysicalHealth(PhysicalHealthDomainItemEntity item)
        {
            // Example: an entity with Risks = null and three SupportNeeds yields an item whose
            // Risks is null and whose SupportNeeds holds three DomainSupportNeeds built by
            // MapDomainSupportNeeds.
            return item == null
              ? null
              : (new PhysicalHealthDomainItem()
              {
                  DomianId = item.DomianId,
                  Background = item?.Background,
                  LevelOfSupport = item.LevelOfSupport,
                  TypeOfSupport = item.TypeOfSupport,
                  Type = item.Type,
                  DomainTypes = item.DomainTypes,
                  Risks = item.Risks?.Select(p => MapDomainRisk(p))?.ToList(),
                  SupportNeeds = item.SupportNeeds?.Select(p => MapDomainSupportNeeds(p))?.ToList(),
                  Id = item.Id
              });
        }
        #endregion

        #region Living Situation

        /// <summary>
        /// Maps a living situation entity to an item, with the same shape as the physical health
        /// mapping, so null lists are kept as null.
        /// </summary>
        public static LivingSituationDomainItem MapLivingSituation(LivingSituationDomainItemEntity item)
        {
            // Id and DomianId are copied unchanged, so the item can be matched to the stored
            // entity when it is mapped back in the reverse direction.
            return item == null
              ? null
              : (new LivingSituationDomainItem()
              {
                  DomianId = item.DomianId,
                  Background = item?.Background,
                  LevelOfSupport = item.LevelOfSupport,
                  TypeOfSupport = item.TypeOfSupport,
                  Type = item.Type,
                  DomainTypes = item.DomainTypes,
                  Risks = item.Risks?.Select(p => MapDomainRisk(p))?.ToList(),
                  SupportNeeds = item.SupportNeeds?.Select(p => MapDomainSupportNeeds(p))?.ToList(),
                  Id = item.Id
              });
        }

        /// <summary>
        /// This is the item-to-entity counterpart for living situation. Both Risks and SupportNeeds
        /// must be non-null, or Select throws before any entity is returned.
        /// </summary>
        public static LivingSituationDomainItemEntity MapLivingSituation(LivingSituationDomainItem item)
        {
            // The reverse mapper leaves null lists as null, so an item produced from an entity
            // with no Risks needs a list assigned before it passes through here.
            return item == null
                ? null
                : (new LivingSituationDomainItemEntity()
                {
                    DomianId = item.DomianId,
                    Background = item.Background,
                    LevelOfSupport = item.LevelOfSupport,
                    TypeOfSupport = item.TypeOfSupport,
                    Type = item.Type,
                    DomainTypes = item.DomainTypes,
                    Risks = item.Risks.Select(p => MapDomainRisk(p)).ToList(),
                    SupportNeeds = item.SupportNeeds.Select(p => MapDomainSupportNeeds(p)).ToList(),
                    Id = item.Id
                });
        }
        #endregion

        #region Employment

        /// <summary>
        /// Maps an employment item to its entity. As in every item-to-entity domain-item method in
        /// this class, both lists are required.
        /// </summary>
        public static EmploymentDomainItemEntity MapEmployment(EmploymentDomainItem item)
        {
            // Type and DomainTypes are assigned directly rather than mapped, so they carry the
            // same values on both sides.
            return item == null
               ? null
               : (new EmploymentDomainItemEntity()
               {
                   DomianId = item.DomianId,
                   Background = item.Background,
                   LevelOfSupport = item.LevelOfSupport,
                   TypeOfSupport = item.TypeOfSupport,
                   Type = item.Type,
                   DomainTypes = item.DomainTypes,
                   Risks = item.Risks.Select(p => MapDomainRisk(p)).ToList(),
                   SupportNeeds = item.SupportNeeds.Select(p => MapDomainSupportNeeds(p)).ToList(),
                   Id = item.Id
               });
        }

        /// <summary>
        /// Maps an employment entity to an item, accepting null Risks and SupportNeeds.
        /// </summary>
        public static EmploymentDomainItem MapEmployment(EmploymentDomainItemEntity item)
        {
            // Once Risks is null, the ?. chain short-circuits: neither Select nor ToList runs, and
            // the property is set to null.
            return item == null
               ? null
               : (new EmploymentDomainItem()
               {
                   DomianId = item.DomianId,
                   Background = item?.Background,
                   LevelOfSupport = item.LevelOfSupport,
                   TypeOfSupport = item.TypeOfSupport,
                   Type = item.Type,
                   DomainTypes = item.DomainTypes,
                   Risks = item.Risks?.Select(p => MapDomainRisk(p))?.ToList(),
                   SupportNeeds = item.SupportNeeds?.Select(p => MapDomainSupportNeeds(p))?.ToList(),
                   Id = item.Id
               });
        }

        #endregion

        #region Emotional Behaviour || Well Being

        /// <summary>
        /// Maps an emotional behaviour and wellbeing entity to an item, with the same null-tolerant
        /// list handling as the other entity-to-item methods.
        /// </summary>
        public static EmotionalBehaviourWellbeingDomainItem MapEmotionalBehaviour(EmotionalBehaviourWellbeingDomainItemEntity item)
        {
            // Each risk goes through the DomainRiskEntity overload of MapDomainRisk, which returns
            // null for null, so a null element inside the list becomes a null entry rather than
            // throwing.
            return item == null
              ? null
              : (new EmotionalBehaviourWellbeingDomainItem()
              {
                  DomianId = item.DomianId,
                  Background = item?.Background,
                  LevelOfSupport = item.LevelOfSupport,
                  TypeOfSupport = item.TypeOfSupport,
                  Type = item.Type,
                  DomainTypes = item.DomainTypes,
                  Risks = item.Risks?.Select(p => MapDomainRisk(p))?.ToList(),
                  SupportNeeds = item.SupportNeeds?.Select(p => MapDomainSupportNeeds(p))?.ToList(),
                  Id = item.Id
              });
        }
        /// <summary>
        /// Maps an emotional behaviour and wellbeing item to its entity. A null Risks or
        /// SupportNeeds list throws, while null risk elements inside a list become null entries.
        /// </summary>
        public static EmotionalBehaviourWellbeingDomainItemEntity MapEmotionalBehaviour(EmotionalBehaviourWellbeingDomainItem item)
        {
            return item == null
               ? null
               : (new EmotionalBehaviourWellbeingDomainItemEntity()
               {
                   DomianId = item.DomianId,
                   Background = item.Background,
                   LevelOfSupport = item.LevelOfSupport,
                   TypeOfSupport = item.TypeOfSupport,
                   Type = item.Type,
                   DomainTypes = item.DomainTypes,
                   Risks = item.Risks.Select(p => MapDomainRisk(p)).ToList(),
                   SupportNeeds = item.SupportNeeds.Select(p => MapDomainSupportNeeds(p)).ToList(),
                   Id = item.Id
               });
        }

        #endregion

        #region Daily Living Activities


        /// <summary>
        /// Maps a daily living item to its entity; both lists must be non-null.
        /// </summary>
        public static DailyLivingDomainItemEntity MapDailyLiving(DailyLivingDomainItem item)
        {
            // Background is copied as is, so a null or empty Background stays null or empty on the
            // entity.
            return item == null
               ? null
               : (new DailyLivingDomainItemEntity()
               {
                   DomianId = item.DomianId,
                   Background = item.Background,
                   LevelOfSupport = item.LevelOfSupport,
                   TypeOfSupport = item.TypeOfSupport,
                   Type = item.Type,
                   DomainTypes = item.DomainTypes,
                   Risks = item.Risks.Select(p => MapDomainRisk(p)).ToList(),
                   SupportNeeds = item.SupportNeeds.Select(p => MapDomainSupportNeeds(p)).ToList(),
                   Id = item.Id
               });
        }

        /// <summary>
        /// Maps a daily living entity to an item, keeping null lists as null.
        /// </summary>
        public static DailyLivingDomainItem MapDailyLiving(DailyLivingDomainItemEntity item)
        {
            // The result holds new list objects, so adding to or removing from the item's lists
            // does not change the entity's lists.
            return item == null
              ? null
              : (new DailyLivingDomainItem()
              {
                  DomianId = item.DomianId,
                  Background = item?.Background,
                  LevelOfSupport = item.LevelOfSupport,
                  TypeOfSupport = item.TypeOfSupport,
                  Type = item.Type,
                  DomainTypes = item.DomainTypes,
                  Risks = item.Risks?.Select(p => MapDomainRisk(p))?.ToList(),
                  SupportNeeds = item.SupportNeeds?.Select(p => MapDomainSupportNeeds(p))?.ToList(),
                  Id = item.Id
              });
        }

        #endregion

        #region Cultural & Relationships

        /// <summary>
        /// Maps a cultural and relationships entity to an item, using the null-tolerant list
        /// handling of the entity-to-item direction.
        /// </summary>
        public static CulturalRelationshipsDomainItem MapCulturalRelationships(CulturalRelationshipsDomainItemEntity item)
        {
            return item == null
              ? null
              : (new CulturalRelationshipsDomainItem()
              {
                  DomianId = item.DomianId,
                  Background = item?.Background,
                  LevelOfSupport = item.LevelOfSupport,
                  TypeOfSupport = item.TypeOfSupport,
                  Type = item.Type,
                  DomainTypes = item.DomainTypes,
                  Risks = item.Risks?.Select(p => MapDomainRisk(p))?.ToList(),
                  SupportNeeds = item.SupportNeeds?.Select(p => MapDomainSupportNeeds(p))?.ToList(),
                  Id = item.Id
              });
        }

        /// <summary>
        /// Maps a cultural and relationships item to its entity. A null Risks or SupportNeeds list
        /// throws ArgumentNullException from Select.
        /// </summary>
        public static CulturalRelationshipsDomainItemEntity MapCulturalRelationships(CulturalRelationshipsDomainItem item)
        {
            return item == null
                ? null
                : (new CulturalRelationshipsDomainItemEntity()
                {
                    DomianId = item.DomianId,
                    Background = item.Background,
                    LevelOfSupport = item.LevelOfSupport,
                    TypeOfSupport = item.TypeOfSupport,
                    Type = item.Type,
                    DomainTypes = item.DomainTypes,
                    Risks = item.Risks.Select(p => MapDomainRisk(p)).ToList(),
                    SupportNeeds = item.SupportNeeds.Select(p => MapDomainSupportNeeds(p)).ToList(),
                    Id = item.Id
                });
        }

        #endregion

        #region Community Social

        /// <summary>
        /// Maps a community social item to its entity. Like the other item-to-entity methods, it
        /// returns null for null input and otherwise needs both lists.
        /// </summary>
        public static CommunitySocialDomainItemEntity MapCommunitySocial(CommunitySocialDomainItem item)
        {
            // Example: an item with Id 5, one risk and an empty SupportNeeds list gives an entity
            // with Id 5, one DomainRiskEntity and an empty SupportNeeds list.
            return item == null
                 ? null
                 : (new CommunitySocialDomainItemEntity()
                 {
                     DomianId = item.DomianId,
                     Background = item.Background,
                     LevelOfSupport = item.LevelOfSupport,
                     TypeOfSupport = item.TypeOfSupport,
                     Type = item.Type,
                     DomainTypes = item.DomainTypes,
                     Risks = item.Risks.Select(p => MapDomainRisk(p)).ToList(),
                     SupportNeeds = item.SupportNeeds.Select(p => MapDomainSupportNeeds(p)).ToList(),
                     Id = item.Id
                 });
        }
        #endregion

    }
}
