/*
 * Converts between stored entity types and the application's model types for properties (hop
 * cards, keys, mobiles and their issue history), invoice and processed-claims histories, taxi
 * details, teams, visitor logs, audits and mobile logins. Every method returns null for null input
 * and otherwise builds a new object by copying fields. Going from entity to model, related objects
 * such as owners, users, services, companies and parent teams are also built, through other Mapper
 * methods. Going from model to entity, related single objects are left unset and only their ids
 * are copied. Collections are mapped item by item through the matching overload, so nested
 * histories reuse the same methods.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared;
using System;
using System.Linq;
using System.Security.Cryptography;
using Raldalio.Utilities;

namespace Raldalio.Entity
{
    public static partial class Mapper
    {

        #region PROPERTY

        /// <summary>
        /// Model to entity: the owner object is not copied, only OwnerId, so the entity points at
        /// its owner by key alone. History entries go through the PropertyHistory overload of
        /// MapHistoryProperty, which likewise drops User and Service.
        /// </summary>
        public static PropertyHopCardEntity MapHopCardProperty(PropertyHopCard hopcard)
        {
            if(hopcard != null)
            {
                return new PropertyHopCardEntity
                {
                    Id = hopcard.Id,
                    Status = hopcard.Status,
                    History = hopcard.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    Type = hopcard.Type,
                    Identifier = hopcard.Identifier,
                    OwnerId = hopcard.OwnerId
                };
            }
            // A null hop card gives null rather than an exception, so callers can pass optional
            // values straight through; every method below follows the same pattern.
            return null;
        }

        /// <summary>
        /// Entity to model: Owner is built by MapUser from the entity's Owner, so what the model
        /// gets depends on whether that value was loaded. A null History stays null because of the
        /// ?. operator, while an empty one gives an empty list.
        /// </summary>
        public static PropertyHopCard MapHopCardProperty(PropertyHopCardEntity hopcard)
        {
            if(hopcard != null)
            {
                return new PropertyHopCard
                {
                    Id = hopcard.Id,
                    Status = hopcard.Status,
                    History = hopcard.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    Identifier = hopcard.Identifier,
                    OwnerId = hopcard.OwnerId,
                    Owner = Mapper.MapUser(hopcard.Owner),
                    Type = hopcard.Type
                };
            }
            return null;
        }


        /// <summary>
        /// Keys take the same shape as hop cards: this direction adds Owner through MapUser, while
        /// the reverse overload below keeps only OwnerId.
        /// </summary>
        public static PropertyKeys MapKeyProperty(PropertyKeysEntity keys)
        {
            if (keys != null)
            {
                return new PropertyKeys
                {
                    Id = keys.Id,
                    Status = keys.Status,
                    History = keys.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    Identifier = keys.Identifier,
                    OwnerId = keys.OwnerId,
                    Owner = Mapper.MapUser(keys.Owner),
                    Type = keys.Type
                };
            }
            return null;
        }

        /// <summary>
        /// History is copied through the model-to-entity overload of MapHistoryProperty, so each
        /// entry keeps only its ids.
        /// </summary>
        public static PropertyKeysEntity MapKeyProperty(PropertyKeys keys)
        {
            if (keys != null)
            {
                return new PropertyKeysEntity
                {
                    Id = keys.Id,
                    Status = keys.Status,
                    History = keys.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    Type = keys.Type,
                    Identifier = keys.Identifier,
                    OwnerId = keys.OwnerId
                };
            }
            return null;
        }

        /// <summary>
        /// Besides the shared fields, mobile properties carry MakeModel, SerialNumber and
        /// MobileNumberId; in this direction only the number's id is kept, not the number object.
        /// </summary>
        public static PropertyMobileEntity MapMobileProperty(PropertyMobile mobile)
        {
            if (mobile != null)
            {
                return new PropertyMobileEntity
                {
                    Id = mobile.Id,
                    Status = mobile.Status,
                    History = mobile.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    MakeModel = mobile.MakeModel,
                    MobileNumberId = mobile.MobileNumberId,
                    SerialNumber = mobile.SerialNumber,
                    Type = mobile.Type,
                    Identifier = mobile.Identifier,
                    OwnerId = mobile.OwnerId
                };
            }
            return null;
        }

        /// <summary>
        /// The number object is built into MoblieNumber through MapMoblieNumber, next to its id,
        /// and Owner through MapUser, so both related objects appear on the model only when this
        /// entity-to-model direction is used.
        /// </summary>
        public static PropertyMobile MapMobileProperty(PropertyMobileEntity mobile)
        {
            if (mobile != null)
            {
                return new PropertyMobile
                {
                    Id = mobile.Id,
                    Status = mobile.Status,
                    History = mobile.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    Identifier = mobile.Identifier,
                    OwnerId = mobile.OwnerId,
                    Owner = Mapper.MapUser(mobile.Owner),
                    Type = mobile.Type,
                    SerialNumber = mobile.SerialNumber,
                    MakeModel = mobile.MakeModel,
                    MobileNumberId = mobile.MobileNumberId,
                    MoblieNumber = Mapper.MapMoblieNumber(mobile.MobileNumber)
                };
            }
            return null;
        }

        /// <summary>
        /// Copies the issue and return fields and builds User and Service through MapUser and
        /// MapPropertyServices, so each entry in a property's History brings its user and service
        /// with it.
        /// </summary>
        public static PropertyHistory MapHistoryProperty(PropertyHistoryEntity propertyHistory)
        {
            if (propertyHistory != null)
            {
                return new PropertyHistory
                {
                    Id = propertyHistory.Id,
                    PropertyId = propertyHistory.PropertyId,
                    UserId = propertyHistory.UserId,
                    ServiceId = propertyHistory.ServiceId,
                    ReturnStatus = propertyHistory.ReturnStatus,
                    ReturnDate = propertyHistory.ReturnDate,
                    IssueDate = propertyHistory.IssueDate,
                    User = Mapper.MapUser(propertyHistory.User),
                    Note = propertyHistory.Note,
                    Service = Mapper.MapPropertyServices(propertyHistory.Service)
                };
            }
            return null;
        }

        /// <summary>
        /// Keeps UserId, ServiceId and PropertyId but not the User or Service objects, so a saved
        /// entry links to them by key only.
        /// </summary>
        public static PropertyHistoryEntity MapHistoryProperty(PropertyHistory propertyHistory)
        {
            if (propertyHistory != null)
            {
                return new PropertyHistoryEntity
                {
                    Id = propertyHistory.Id,
                    ReturnStatus = propertyHistory.ReturnStatus,
                    IssueDate = propertyHistory.IssueDate,
                    ReturnDate = propertyHistory.ReturnDate,
                    PropertyId = propertyHistory.PropertyId,
                    UserId = propertyHistory.UserId,
                    ServiceId = propertyHistory.ServiceId,
                    Note = propertyHistory.Note
                };
            }
            return null;
        }

        /// <summary>
        /// Only the entity-to-model direction exists here for the base property; it copies the same
        /// shared fields as the specific kinds and adds Owner through MapUser.
        /// </summary>
        public static Property MapProperty(PropertyEntity property)
        {
            if (property != null)
            {
                return new Property
                {
                    Id = property.Id,
                    Status = property.Status,
                    History = property.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    Type = property.Type,
                    Owner = Mapper.MapUser(property.Owner),
                    Identifier = property.Identifier,
                    OwnerId = property.OwnerId
                };
            }
            return null;
        }

        #endregion PROPERTY

        #region CLAIMS

        #region InvoiceHistory

        /// <summary>
        /// ServiceClaims, QUAVAVANInvoiceHistory and FFSInvoiceHistory are read without ?., so a
        /// null in any of them makes Select throw ArgumentNullException; the entity must arrive
        /// with those three collections present, even if empty.
        /// </summary>
        public static InvoiceHistory MapInvoiceHistory(InvoiceHistoryEntity history)
        {
            if(history != null)
            {
                // EGLInvoiceHistory and Appointments are copied as well, so a stored record read
                // back through here keeps them.
                return new InvoiceHistory
                {
                    Date = history.Date,
                    Id = history.Id,
                    Name = history.Name,
                    ServiceClaims = history.ServiceClaims.Select(p => MapClaim(p)).ToList(),
                    QUAVAVANInvoiceHistory = history.QUAVAVANInvoiceHistory.Select(p => MapHistory(p)).ToList(),
                    FFSInvoiceHistory = history.FFSInvoiceHistory.Select(p => MapHistory(p)).ToList(),
                    EGLInvoiceHistory = history.EGLInvoiceHistory?.Select(p => MapHistory(p)).ToList(),
                    Appointments = history.Appointments?.Select(p => MapAppointment(p)).ToList(),
                    UserId = history.UserId
                };
            }
            return null;
        }

        /// <summary>
        /// In this direction all five collections must be non-null, EGLInvoiceHistory and
        /// Appointments included. For example, a model with Appointments left null throws here,
        /// while the same null on an entity passed to the overload above becomes a null list.
        /// </summary>
        public static InvoiceHistoryEntity MapInvoiceHistory(InvoiceHistory history)
        {
            if(history != null)
            {
                return new InvoiceHistoryEntity
                {
                    Date = history.Date,
                    Id = history.Id,
                    Name = history.Name,
                    ServiceClaims = history.ServiceClaims.Select(p => MapClaim(p)).ToList(),
                    QUAVAVANInvoiceHistory = history.QUAVAVANInvoiceHistory.Select(p => MapHistory(p)).ToList(),
                    FFSInvoiceHistory = history.FFSInvoiceHistory.Select(p => MapHistory(p)).ToList(),
                    EGLInvoiceHistory = history.EGLInvoiceHistory.Select(p => MapHistory(p)).ToList(),
                    Appointments = history.Appointments.Select(p => MapAppointment(p)).ToList(),
                    UserId = history.UserId
                };
            }
            return null;
        }

        #endregion InvoiceHistory

        #region Processed Claims History
        /// <summary>
        /// Names differ between the two sides: the entity's AdminInvoiceHistory and
        /// DirectSupportHistory feed the model's AdminClaimsHistory and DirectSupportClaimsHistory.
        /// All four collections and User must be non-null, and User is flattened to its FullName
        /// string.
        /// </summary>
        public static ProcessedClaimsHistory MapProcessedClaimHistory(ProcessedClaimsHistoryEntity history)
        {
            if (history != null)
            {
                return new ProcessedClaimsHistory
                {
                    Date = history.Date,
                    Id = history.Id,
                    Name = history.Name,
                    ServiceClaims = history.ServiceClaims.Select(p => MapClaim(p)).ToList(),
                    AdminClaimsHistory= history.AdminInvoiceHistory.Select(p=>MapHistory(p)).ToList(),
                    DirectCreditHistory= history.DirectCreditHistory.Select(p=>MapHistory(p)).ToList(),
                    DirectSupportClaimsHistory=history.DirectSupportHistory.Select(p=>MapHistory(p)).ToList(),
                    UserId = history.UserId,
                    User=history.User.FullName,
                };
            }
            return null;
        }
        /// <summary>
        /// The model holds the user only as a name, so only UserId goes back to the entity. The
        /// renamed collections are paired the same way as in the entity-to-model overload.
        /// </summary>
        public static ProcessedClaimsHistoryEntity MapProcessedClaimHistory(ProcessedClaimsHistory history)
        {
            if (history != null)
            {
                return new ProcessedClaimsHistoryEntity
                {
                    Date = history.Date,
                    Id = history.Id,
                    Name = history.Name,
                    ServiceClaims = history.ServiceClaims.Select(p => MapClaim(p)).ToList(),
                    DirectSupportHistory = history.DirectSupportClaimsHistory.Select(p => MapHistory(p)).ToList(),
                    AdminInvoiceHistory=history.AdminClaimsHistory.Select(p=>MapHistory(p)).ToList(),
                    DirectCreditHistory=history.DirectCreditHistory.Select(p=>MapHistory(p)).ToList(),
                    UserId = history.UserId
                };
            }
            return null;
        }
        #endregion

        #endregion CLAIMS

        /// <summary>
        /// The company object is built through MapTaxiCompany; the reverse overload keeps only
        /// TaxiCompanyId.
        /// </summary>
        public static TaxiInformation MapTaxiInformation(TaxiInformationEntity taxiInformation)
        {
            if(taxiInformation != null)
            {
                return new TaxiInformation
                {
                    Id = taxiInformation.Id,
                    AccountNumber = taxiInformation.AccountNumber,
                    Reference = taxiInformation.Reference,
                    UserId = taxiInformation.UserId,
                    Note = taxiInformation.Note,
                    TaxiCompanyId = taxiInformation.TaxiCompanyId,
                    TaxiCompany = Mapper.MapTaxiCompany(taxiInformation.TaxiCompany)
                };
            }
            return null;
        }

        /// <summary>
        /// TaxiCompany is left unset; the link to the company rests on TaxiCompanyId alone.
        /// </summary>
        public static TaxiInformationEntity MapTaxiInformation(TaxiInformation taxiInformation)
        {
            if (taxiInformation != null)
            {
                return new TaxiInformationEntity
                {
                    Id = taxiInformation.Id,
                    AccountNumber = taxiInformation.AccountNumber,
                    Reference = taxiInformation.Reference,
                    UserId = taxiInformation.UserId,
                    Note = taxiInformation.Note,
                    TaxiCompanyId = taxiInformation.TaxiCompanyId
                };
            }
            return null;
        }

        /// <summary>
        /// A team type is a plain id and value pair, copied the same way in both directions.
        /// </summary>
        public static TeamType MapTeamType(TeamTypeEntity teamType)
        {
            if(teamType != null)
            {
                return new TeamType
                {
                    Id = teamType.Id,
                    Value = teamType.Value,
                };
            }
            return null;
        }

        public static TeamTypeEntity MapTeamType(TeamType teamType)
        {
            if (teamType != null)
            {
                return new TeamTypeEntity
                {
                    Id = teamType.Id,
                    Value = teamType.Value,
                };
            }
            return null;
        }

        /// <summary>
        /// ParentTeam is built by calling MapTeam again, so the whole ancestor chain is mapped, one
        /// call per level, until a ParentTeam is null. Each ancestor must also have non-null Users
        /// and ChildTeams, because both are read without ?. For a team two levels below the top,
        /// this builds three full Team objects up the chain, plus shallow copies of each level's
        /// children.
        /// </summary>
        public static Team MapTeam(TeamEntity team)
        {
            if(team != null)
            {
                return new Team
                {
                    Id = team.Id,
                    Leader = Mapper.MapUser(team.Leader),
                    LeaderId = team.LeaderId,
                    Name = team.Name,
                    Rank = team.Rank,
                    ParentTeam = Mapper.MapTeam(team.ParentTeam),
                    ParentTeamId = team.ParentTeamId,
                    Type = Mapper.MapTeamType(team.Type),
                    TeamTypeId = team.TeamTypeId,
                    Users = team.Users.Select(p => Mapper.MapUser(p)).ToList(),
                    // Child teams carry their own ids only: mapping them whole would walk back up
                    // through ParentTeam without end.
                    ChildTeams = team.ChildTeams.Select(p => new Team { Id = p.Id, Name = p.Name, Rank = p.Rank, LeaderId = p.LeaderId, ParentTeamId = p.ParentTeamId, TeamTypeId = p.TeamTypeId }).ToList()
                };
            }
            return null;
        }

        /// <summary>
        /// Keeps LeaderId, ParentTeamId and TeamTypeId but not Leader, ParentTeam, Type or
        /// ChildTeams. Users is the one related collection mapped, and it must be non-null.
        /// </summary>
        public static TeamEntity MapTeam(Team team)
        {
            if(team != null)
            {
                return new TeamEntity
                {
                    Id = team.Id,
                    LeaderId = team.LeaderId,
                    Name = team.Name,
                    Rank = team.Rank,
                    ParentTeamId = team.ParentTeamId,
                    TeamTypeId = team.TeamTypeId,
                    Users = team.Users.Select(p => Mapper.MapUser(p)).ToList()
                };
            }
            return null;
        }

        /// <summary>
        /// Coordinator is built through MapUser; the reverse overload keeps only CoordinatorId.
        /// </summary>
        public static VisitorLogUser MapVisitorLog(VisitorLogUserEntity visitorLogUser)
        {
            if(visitorLogUser != null)
            {
                return new VisitorLogUser
                {
                    Id = visitorLogUser.Id,
                    RaldalioId = visitorLogUser.RaldalioId,
                    FullName = visitorLogUser.FullName,
                    SignIn = visitorLogUser.SignIn,
                    SignOut = visitorLogUser.SignOut,
                    Company = visitorLogUser.Company,
                    NeedsAssistance = visitorLogUser.NeedsAssistance,
                    CoordinatorId = visitorLogUser.CoordinatorId,
                    Coordinator = Mapper.MapUser(visitorLogUser.Coordinator)
                };
            }
            return null;
        }

        /// <summary>
        /// Coordinator is left unset, so the entity refers to the coordinator by CoordinatorId
        /// alone.
        /// </summary>
        public static VisitorLogUserEntity MapVisitorLog(VisitorLogUser visitorLogUser)
        {
            if (visitorLogUser != null)
            {
                return new VisitorLogUserEntity
                {
                    Id = visitorLogUser.Id,
                    RaldalioId = visitorLogUser.RaldalioId,
                    FullName = visitorLogUser.FullName,
                    SignIn = visitorLogUser.SignIn,
                    SignOut = visitorLogUser.SignOut,
                    Company = visitorLogUser.Company,
                    NeedsAssistance = visitorLogUser.NeedsAssistance,
                    CoordinatorId = visitorLogUser.CoordinatorId
                };
            }
            return null;
        }

        /// <summary>
        /// The three company fields are copied unchanged in both directions.
        /// </summary>
        public static TaxiCompany MapTaxiCompany(TaxiCompanyEntity taxiCompany)
        {
            if(taxiCompany != null)
            {
                return new TaxiCompany
                {
                    Id = taxiCompany.Id,
                    Name = taxiCompany.Name,
                    PhoneNumber = taxiCompany.PhoneNumber
                };
            }
            return null;
        }

        public static TaxiCompanyEntity MapTaxiCompany(TaxiCompany taxiCompany)
        {
            if (taxiCompany != null)
            {
                return new TaxiCompanyEntity
                {
                    Id = taxiCompany.Id,
                    Name = taxiCompany.Name,
                    PhoneNumber = taxiCompany.PhoneNumber
                };
            }
            return null;
        }

        /// <summary>
        /// Only the entity-to-model direction exists. User is dereferenced without a check, so an
        /// audit without its User throws NullReferenceException, while Client and Staff may be
        /// absent.
        /// </summary>
        public static Audit MapAudit(AuditEntity audit)
        {
            if (audit != null)
            {
                // This changes the caller's entity itself: User and, when present, Client and
                // Staff lose their Parent before MapUser runs, and any later use of the same
                // AuditEntity sees those users with no parent.
                audit.User.Parent = null;
                if (audit.Client != null)
                {
                    audit.Client.Parent = null;
                }
                if (audit.Staff != null)
                {
                    audit.Staff.Parent = null;
                }
                return new Audit
                {
                    AuditObject = audit.AuditObject,
                    AuditType = audit.AuditType,
                    ClientId = audit.ClientId,
                    Date = audit.Date,
                    Id = audit.Id,
                    ObjectId = audit.ObjectId,
                    StaffId = audit.StaffId,
                    UserId = audit.UserId,
                    User = Mapper.MapUser(audit.User),
                    Staff = Mapper.MapUser(audit.Staff),
                    Client = Mapper.MapUser(audit.Client)
                };
            }
            return null;
        }
        /// <summary>
        /// The mobile login record, Pin included, is copied field for field in both directions; no
        /// related objects or collections are involved.
        /// </summary>
        public static MobileEntity MapMobile(Mobile mobile)
        {
            if(mobile != null)
            {
                return new MobileEntity
                {
                    Id = mobile.Id,
                    LoginId = mobile.LoginId,
                    MobileActive = mobile.MobileActive,
                    PhoneId = mobile.PhoneId,
                    PhoneName = mobile.PhoneName,
                    Pin = mobile.Pin
                };
            }
            return null;
        }
        
        public static Mobile MapMobile(MobileEntity mobile)
        {
            if (mobile != null)
            {
                return new Mobile
                {
                    Id = mobile.Id,
                    LoginId = mobile.LoginId,
                    MobileActive = mobile.MobileActive,
                    PhoneId = mobile.PhoneId,
                    PhoneName = mobile.PhoneName,
                    Pin = mobile.Pin
                };
            }
            return null;
        }
    }
}
