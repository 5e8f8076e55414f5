/*
 * Converts between the entity classes of Raldalio.Entity.Entity and the matching model classes of
 * Raldalio.Entity.Items, with one static method per direction that shares a name and is picked by
 * its parameter type. Every method returns null for a null argument, and otherwise builds a new
 * object by assigning properties one by one. Larger shapes are built from smaller ones: MapMyLife
 * calls the eight domain mappers, each entity-to-model domain mapper runs a per-item mapper over
 * its Items, and the item mappers run MapDomainRisk and MapDomainSupportNeeds over their lists.
 * The model-to-entity domain overloads set no Items, and the model-to-entity user mapper sets no
 * related users, so that direction yields a shallower object.
 */
using System;
using System.Linq;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;

namespace Raldalio.Entity
{
    public static partial class Mapper
    {
        /// <summary>
        /// Builds a CommunitySocialDomainItem from its entity and serves as the per-element mapper
        /// for MapCommunitySocialDomain's Items. A null element in that source list maps to a null
        /// element in the result, because Select does not filter anything out.
        /// </summary>
        public static CommunitySocialDomainItem MapCommunitySocial(CommunitySocialDomainItemEntity item)
        {
            // All reads below depend on this guard; without it, item.DomianId would throw on a
            // null argument.
            if (item != null)
            {
                // Risks and SupportNeeds use ?. so that a null source list stays null instead of
                // becoming empty. Because ?. short-circuits the rest of the chain, SupportNeeds
                // needs no second ?. before ToList. ToList runs the element mapper at once: an
                // entity with three Risks yields a three-element List, each element made by
                // MapDomainRisk.
                return new CommunitySocialDomainItem
                {
                    Background = item?.Background,
                    DomianId = item.DomianId,
                    LevelOfSupport = item.LevelOfSupport,
                    TypeOfSupport = item.TypeOfSupport,
                    Type = item.Type,
                    DomainTypes = item.DomainTypes,
                    Risks = item.Risks?.Select(p => MapDomainRisk(p))?.ToList(),
                    SupportNeeds = item.SupportNeeds?.Select(p=> MapDomainSupportNeeds(p)).ToList(),
                    Id = item.Id
                };
            }
            // Returning null rather than throwing lets callers pass nested properties straight in,
            // so a missing part stays null at every level.
            return null;
        }

        /// <summary>
        /// Does the same nine-property copy as MapCommunitySocial for the choice and control item.
        /// MapChoiceControlDomain picks this overload for each Items element by its entity type.
        /// </summary>
        public static ChoiceControlDomainItem MapChoiceControl(ChoiceControlDomainItemEntity item)
        {
            if (item != null)
            {
                // An empty Risks or SupportNeeds list maps to an empty list. Only a null list maps
                // to null, so callers must handle both cases.
                return new ChoiceControlDomainItem
                {
                    Background = item?.Background,
                    DomianId = item.DomianId,
                    LevelOfSupport = item.LevelOfSupport,
                    TypeOfSupport = item.TypeOfSupport,
                    Type = item.Type,
                    DomainTypes = item.DomainTypes,
                    Risks = item.Risks?.Select(p => MapDomainRisk(p))?.ToList(),
                    SupportNeeds = item.SupportNeeds?.Select(p => MapDomainSupportNeeds(p)).ToList(),
                    Id = item.Id
                };
            }
            // A null argument gives null here, so an Items list holding a null entry keeps that
            // null in the same position.
            return null;
        }


        /// <summary>
        /// The model-to-entity direction of the overload above sets the same nine properties. Only
        /// their order differs, which has no effect because each value reads only from item.
        /// </summary>
        public static ChoiceControlDomainItemEntity MapChoiceControl(ChoiceControlDomainItem item)
        {
            if (item != null)
            {
                // The ?. null handling and the eager ToList behave exactly as in the
                // entity-to-model overload.
                return new ChoiceControlDomainItemEntity
                {
                    DomianId = item.DomianId,
                    Background = item.Background,
                    LevelOfSupport = item.LevelOfSupport,
                    TypeOfSupport = item.TypeOfSupport,
                    Type = item.Type,
                    DomainTypes = item.DomainTypes,
                    Risks = item.Risks?.Select(p => MapDomainRisk(p))?.ToList(),
                    SupportNeeds = item.SupportNeeds?.Select(p => MapDomainSupportNeeds(p)).ToList(),
                    Id = item.Id
                };
            }
            return null;
        }
        /// <summary>
        /// Maps a plain DomainItem by setting Background, DomainTypes, LevelOfSupport,
        /// TypeOfSupport, Risks, SupportNeeds and Id. There is no DomianId or Type assignment here,
        /// so the new DomainItem keeps its own initial values for any such members.
        /// </summary>
        public static DomainItem MapDomainItem(DomainItemEntity item)
        {
            if (item != null)
            {
                return new DomainItem
                {
                    Background = item?.Background,
                    DomainTypes = item.DomainTypes,
                    LevelOfSupport = item.LevelOfSupport,
                    TypeOfSupport = item.TypeOfSupport,
                    Risks = item.Risks?.Select(p => MapDomainRisk(p))?.ToList(),
                    SupportNeeds = item.SupportNeeds?.Select(p => MapDomainSupportNeeds(p)).ToList(),
                    Id = item.Id
                };
            }
            return null;
        }
        /// <summary>
        /// The model-to-entity physical health mapper sets only UserId, Outcomes and Strengths.
        /// Items is left unset on the new entity, so mapping an entity to a model and back does not
        /// carry its items through.
        /// </summary>
        public static PhysicalHealthDomainEntity MapPhysicalHealthDomain( PhysicalHealthDomain item)
        {
            if (item != null)
            {
                return new PhysicalHealthDomainEntity
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths
                };
            }
            return null;
        }
        /// <summary>
        /// The entity-to-model direction adds Items, with each element mapped by MapPhysicalHealth.
        /// A null Items stays null, and two entries produce a two-element List.
        /// </summary>
        public static PhysicalHealthDomain MapPhysicalHealthDomain(PhysicalHealthDomainEntity item)
        {
            if (item != null)
            {
                return new PhysicalHealthDomain
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths,
                    Items = item.Items?.Select(p => MapPhysicalHealth(p)).ToList()
                };
            }
            return null;
        }
        /// <summary>
        /// Follows the same pattern as the physical health mapper: UserId, Outcomes and Strengths
        /// are copied, and Items is mapped per element with MapLivingSituation.
        /// </summary>
        public static LivingSituationDomain MapLivingSituationDomain(LivingSituationDomainEntity item)
        {
            if (item != null)
            {
                return new LivingSituationDomain
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths,
                    Items = item.Items?.Select(p => MapLivingSituation(p)).ToList()
                };
            }
            return null;
        }
        /// <summary>
        /// Items is not set in this direction, so only the three domain-level fields reach the
        /// entity.
        /// </summary>
        public static LivingSituationDomainEntity MapLivingSituationDomain(LivingSituationDomain item)
        {
            if (item != null)
            {
                return new LivingSituationDomainEntity
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths
                };
            }
            return null;
        }
        /// <summary>
        /// Besides UserId, Outcomes and Strengths, keeps the four work and study fields
        /// (CurrentlyWorking, EmploymentStatus, CurrentlyStudying and StudyStatus). Items is not
        /// carried over.
        /// </summary>
        public static EmploymentDomainEntity MapEmploymentDomain(EmploymentDomain item)
        {
            if (item != null)
            {
                return new EmploymentDomainEntity
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths,
                    CurrentlyWorking = item.CurrentlyWorking,
                    EmploymentStatus = item.EmploymentStatus,
                    CurrentlyStudying = item.CurrentlyStudying,
                    StudyStatus = item.StudyStatus
                };
            }
            return null;
        }
        /// <summary>
        /// Copies the same seven fields as the reverse overload, plus Items mapped per element by
        /// MapEmployment.
        /// </summary>
        public static EmploymentDomain MapEmploymentDomain(EmploymentDomainEntity item)
        {
            if (item != null)
            {
                return new EmploymentDomain
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths,
                    Items = item.Items?.Select(p => MapEmployment(p)).ToList(),
                    CurrentlyWorking = item.CurrentlyWorking,
                    EmploymentStatus = item.EmploymentStatus,
                    CurrentlyStudying = item.CurrentlyStudying,
                    StudyStatus = item.StudyStatus
                };
            }
            return null;
        }
        /// <summary>
        /// Copies only UserId, Outcomes and Strengths to the entity; Items is not set.
        /// </summary>
        public static EmotionalBehaviourWellbeingDomainEntity MapEmotionalBehaviourDomain(EmotionalBehaviourWellbeingDomain item)
        {
            if (item != null)
            {
                return new EmotionalBehaviourWellbeingDomainEntity
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths
                };
            }
            return null;
        }
        /// <summary>
        /// Adds Items, each element mapped by MapEmotionalBehaviour, to the three domain-level
        /// fields.
        /// </summary>
        public static EmotionalBehaviourWellbeingDomain MapEmotionalBehaviourDomain(EmotionalBehaviourWellbeingDomainEntity item)
        {
            if (item != null)
            {
                return new EmotionalBehaviourWellbeingDomain
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths,
                    Items = item.Items?.Select(p => MapEmotionalBehaviour(p)).ToList()
                };
            }
            return null;
        }


        /// <summary>
        /// The daily living model maps to its entity with UserId, Outcomes and Strengths only.
        /// </summary>
        public static DailyLivingDomainEntity MapDailyLivingDomain(DailyLivingDomain item)
        {
            if (item != null)
            {
                return new DailyLivingDomainEntity
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths
                };
            }
            return null;
        }
        /// <summary>
        /// Items is mapped here with MapDailyLiving, and a null list stays null.
        /// </summary>
        public static DailyLivingDomain MapDailyLivingDomain(DailyLivingDomainEntity item)
        {
            if (item != null)
            {
                return new DailyLivingDomain
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths,
                    Items = item.Items?.Select(p => MapDailyLiving(p)).ToList()
                };
            }
            return null;
        }
        /// <summary>
        /// Also keeps InvolvedWithFamliy, spelled the same on both types, so that flag survives in
        /// both directions.
        /// </summary>
        public static CulturalRelationshipsDomainEntity MapCulturalRelationshipsDomain(CulturalRelationshipsDomain item)
        {
            if (item != null)
            {
                return new CulturalRelationshipsDomainEntity
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths,
                    InvolvedWithFamliy = item.InvolvedWithFamliy
                };
            }
            return null;
        }
        /// <summary>
        /// Copies InvolvedWithFamliy along with the three common fields, and maps Items with
        /// MapCulturalRelationships.
        /// </summary>
        public static CulturalRelationshipsDomain MapCulturalRelationshipsDomain(CulturalRelationshipsDomainEntity item)
        {
            if (item != null)
            {
                return new CulturalRelationshipsDomain
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths,
                    Items = item.Items?.Select(p => MapCulturalRelationships(p)).ToList(),
                    InvolvedWithFamliy = item.InvolvedWithFamliy
                };
            }
            return null;
        }

        /// <summary>
        /// Also copies communityParticipation and ParticipationStatus. Items is not set on the
        /// entity.
        /// </summary>
        public static CommunitySocialDomainEntity MapCommunitySocialDomain(CommunitySocialDomain item)
        {
            if (item != null)
            {
                return new CommunitySocialDomainEntity
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths,
                    communityParticipation = item.communityParticipation,
                    ParticipationStatus = item.ParticipationStatus
                };
            }
            return null;
        }
        /// <summary>
        /// Items goes through MapCommunitySocial, so each element's Risks and SupportNeeds are
        /// mapped as well, giving a three-level copy.
        /// </summary>
        public static CommunitySocialDomain MapCommunitySocialDomain(CommunitySocialDomainEntity item)
        {
            if (item != null)
            {
                return new CommunitySocialDomain
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths,
                    Items = item.Items?.Select(p => MapCommunitySocial(p)).ToList(),
                    communityParticipation = item.communityParticipation,
                    ParticipationStatus = item.ParticipationStatus
                };
            }
            return null;
        }
        /// <summary>
        /// Copies the three domain-level fields only; Items is not set.
        /// </summary>
        public static ChoiceControlDomainEntity MapChoiceControlDomain(ChoiceControlDomain item)
        {
            if (item != null)
            {
                return new ChoiceControlDomainEntity
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths
                };
            }
            return null;
        }
        /// <summary>
        /// The element type of item.Items decides which MapChoiceControl overload runs; here it is
        /// the entity-to-model one defined above.
        /// </summary>
        public static ChoiceControlDomain MapChoiceControlDomain(ChoiceControlDomainEntity item)
        {
            if (item != null)
            {
                return new ChoiceControlDomain
                {
                    UserId = item.UserId,
                    Outcomes = item.Outcomes,
                    Strengths = item.Strengths,
                    Items = item.Items?.Select(p => MapChoiceControl(p)).ToList()
                };
            }
            return null;
        }
        /// <summary>
        /// Assembles a MyLifeEntity from a model by running each of the eight domain mappers on its
        /// matching property. A null domain becomes a null property rather than an exception.
        /// Because every model-to-entity domain mapper skips Items, the result holds only
        /// domain-level data and no items.
        /// </summary>
        public static MyLifeEntity MapMyLife(MyLife life)
        {
            if (life != null)
            {
                // Each domain call is independent, so a MyLife with only EmploymentDomain set
                // gives an entity with that one domain filled and the other seven null.
                return new MyLifeEntity
                {
                    UserId = life.UserId,
                    ChoiceControlDomain = MapChoiceControlDomain(life.ChoiceControlDomain),
                    CommunitySocialDomain = MapCommunitySocialDomain(life.CommunitySocialDomain),
                    CulturalRelationshipsDomain = MapCulturalRelationshipsDomain(life.CulturalRelationshipsDomain),
                    DailyLivingDomain = MapDailyLivingDomain(life.DailyLivingDomain),
                    EmotionalBehaviourWellbeingDomain = MapEmotionalBehaviourDomain(life.EmotionalBehaviourWellbeingDomain),
                    EmploymentDomain = MapEmploymentDomain(life.EmploymentDomain),
                    LivingSituationDomain = MapLivingSituationDomain(life.LivingSituationDomain),
                    PhysicalHealthDomain = MapPhysicalHealthDomain(life.PhysicalHealthDomain),
                };
            }
            return null;
        }
        /// <summary>
        /// Builds the full model graph from an entity: domains, their Items, and, for the community
        /// and choice-and-control items, the Risks and SupportNeeds lists too.
        /// </summary>
        public static MyLife MapMyLife(MyLifeEntity life)
        {
            if (life != null)
            {
                // Any domain left null on the entity stays null on the model, so readers of the
                // result must check each domain before use.
                return new MyLife
                {
                    UserId = life.UserId,
                    ChoiceControlDomain = MapChoiceControlDomain(life.ChoiceControlDomain),
                    CommunitySocialDomain = MapCommunitySocialDomain(life.CommunitySocialDomain),
                    CulturalRelationshipsDomain = MapCulturalRelationshipsDomain(life.CulturalRelationshipsDomain),
                    DailyLivingDomain = MapDailyLivingDomain(life.DailyLivingDomain),
                    EmotionalBehaviourWellbeingDomain = MapEmotionalBehaviourDomain(life.EmotionalBehaviourWellbeingDomain),
                    EmploymentDomain = MapEmploymentDomain(life.EmploymentDomain),
                    LivingSituationDomain = MapLivingSituationDomain(life.LivingSituationDomain),
                    PhysicalHealthDomain = MapPhysicalHealthDomain(life.PhysicalHealthDomain),
                };
            }
            return null;
        }
        /// <summary>
        /// Entity-to-model mapping also expands StaffUser and ClientUser through MapUser, alongside
        /// their id fields. Each expansion is handed whatever the entity holds, possibly null.
        /// </summary>
        public static MyUser MapMyUser(MyUserEntity myUser)
        {
            if(myUser != null)
            {
                // ClientUserId and StaffUserId are copied as well as the expanded users, so a null
                // StaffUser can still come with a StaffUserId value.
                return new MyUser
                {
                    Id = myUser.Id,
                    ClientUserId = myUser.ClientUserId,
                    StaffUserId = myUser.StaffUserId,
                    StaffUser = MapUser(myUser.StaffUser),
                    ClientUser = MapUser(myUser.ClientUser),
                    Note = myUser.Note,
                    Status = myUser.Status
                };
            }
            return null;
        }
        /// <summary>
        /// The model-to-entity direction copies Id, the two user ids, Note and Status, but not the
        /// StaffUser or ClientUser objects. The link between users is carried by the ids alone.
        /// </summary>
        public static MyUserEntity MapMyUser(MyUser myUser)
        {
            if (myUser != null)
            {
                return new MyUserEntity
                {
                    Id = myUser.Id,
                    ClientUserId = myUser.ClientUserId,
                    StaffUserId = myUser.StaffUserId,
                    Note = myUser.Note,
                    Status = myUser.Status
                };
            }
            return null;
        }
        /// <summary>
        /// Copies all seven file fields. ServiceClaimId ties the document to its claim.
        /// </summary>
        public static ServiceClaimDocumentEntity MapServiceClaimDocument(ServiceClaimDocument Document)
        {
            if (Document != null)
            {
                return new ServiceClaimDocumentEntity
                {
                    Id = Document.Id,
                    Date = Document.Date,
                    FileCategory = Document.FileCategory,
                    FileName = Document.FileName,
                    FilePath = Document.FilePath,
                    FileType = Document.FileType,
                    ServiceClaimId = Document.ServiceClaimId,
                };
            }
            return null;
        }
        /// <summary>
        /// Declared with this, so it can also be called as entity.MapServiceClaimDocument(). Called
        /// that way on a null reference, it still runs, because extension calls are static, and it
        /// returns null through the check below.
        /// </summary>
        public static ServiceClaimDocument MapServiceClaimDocument(this ServiceClaimDocumentEntity Document)
        {
            if (Document != null)
            {
                return new ServiceClaimDocument
                {
                    Id = Document.Id,
                    Date = Document.Date,
                    FileCategory = Document.FileCategory,
                    FileName = Document.FileName,
                    FilePath = Document.FilePath,
                    FileType = Document.FileType,
                    ServiceClaimId = Document.ServiceClaimId,
                };
            }
            return null;
        }

        /// <summary>
        /// Does the same seven-field copy as the claim document mapper, except that
        /// ServiceDocumentId links the file to its service document.
        /// </summary>
        public static ServiceDocumentDocument MapServiceDocumentDocument(ServiceDocumentDocumentEntity Document)
        {
            if (Document != null)
            {
                return new ServiceDocumentDocument
                {
                    Id = Document.Id,
                    Date = Document.Date,
                    FileCategory = Document.FileCategory,
                    FileName = Document.FileName,
                    FilePath = Document.FilePath,
                    FileType = Document.FileType,
                    ServiceDocumentId = Document.ServiceDocumentId,
                };
            }
            return null;
        }
        /// <summary>
        /// The reverse direction sets the identical seven fields, so a round trip keeps every value
        /// this type exposes here.
        /// </summary>
        public static ServiceDocumentDocumentEntity MapServiceDocumentDocument(ServiceDocumentDocument Document)
        {
            if (Document != null)
            {
                return new ServiceDocumentDocumentEntity
                {
                    Id = Document.Id,
                    Date = Document.Date,
                    FileCategory = Document.FileCategory,
                    FileName = Document.FileName,
                    FilePath = Document.FilePath,
                    FileType = Document.FileType,
                    ServiceDocumentId = Document.ServiceDocumentId,
                };
            }
            return null;
        }
        /// <summary>
        /// Maps a financial entry field for field: Id, Name, Type and Value.
        /// </summary>
        public static FinancialInformation MapFinancialInformation(FinancialInformationEntity information)
        {
            if (information != null)
            {
                return new FinancialInformation
                {
                    Id = information.Id,
                    Name = information.Name,
                    Type = information.Type,
                    Value = information.Value
                };
            }
            return null;
        }
        /// <summary>
        /// Sets the same four fields as the overload above, in the same order.
        /// </summary>
        public static FinancialInformationEntity MapFinancialInformation(FinancialInformation information)
        {
            if (information != null)
            {
                return new FinancialInformationEntity
                {
                    Id = information.Id,
                    Name = information.Name,
                    Type = information.Type,
                    Value = information.Value
                };
            }
            return null;
        }

    }
}
