/*
 * Converts between the types named with an Entity suffix and their counterparts without it,
 * covering leave dates, cancel forms, alerts, leave balances and adjustments, admin percentages,
 * hazard assessments, consents, languages, ethnicities, training records, about-me records and
 * service agreements. Each method copies properties field by field into a new object and returns
 * null when handed null, so optional references can be passed through without a check. Nested
 * objects and lists are built mostly in the direction from the Entity type, by calling other
 * Mapper methods such as MapUser, while most methods in the other direction copy only scalar and
 * identifier fields. The methods keep no shared state and can be called in any order; overloads
 * with the same name are chosen by argument type.
 */
namespace Raldalio.Entity
{
    using Raldalio.Entity.Entity;
    using Raldalio.Entity.Items;
    using System;
    using System.Dynamic;
    using System.Linq;

    public static partial class Mapper
    {
        #region Leave Dates

        /// <summary>
        /// Only the direction towards LeaveDateEntity is defined here; the five fields are copied
        /// one to one and nothing nested is built.
        /// </summary>
        public static LeaveDateEntity MapLeaveDate(LeaveDate leaveDate)
        {
            if (leaveDate != null)
            {
                return new LeaveDateEntity
                {
                    Id = leaveDate.Id,
                    StartDate = leaveDate.StartDate,
                    EndDate = leaveDate.EndDate,
                    LeaveType = leaveDate.LeaveType,
                    UserId = leaveDate.UserId
                };
            }
            return null;
        }

        #endregion

        #region Cancel Forms

        /// <summary>
        /// As an extension method this can be called as entity.MapCancelForm(). The six scalar
        /// fields are copied first, and the nested form is attached only afterwards when
        /// includeForm allows it.
        /// </summary>
        public static CancelForm MapCancelForm(this CancelFormEntity form, bool includeForm = true)
        {
            if (form != null)
            {
                var cancel = new CancelForm
                {
                    FormId = form.FormId,
                    WhoApproved = form.WhoApproved,
                    Creator = form.Creator,
                    DateCreated = form.DateCreated,
                    DateClosed = form.DateClosed,
                    FormState = form.FormState
                };

                // When includeForm is false, this method never assigns Form, so the result carries
                // only the cancel form's own fields. A caller already mapping the parent form can
                // pass false so that no second mapped copy of that form is built inside the cancel
                // form.
                if (includeForm)
                {
                    cancel.Form = MapForm(form.Form, false);
                }

                return cancel;
            }
            return null;
        }

        /// <summary>
        /// The reverse mapping copies the same six fields but never sets Form, so the link to the
        /// form travels only through FormId.
        /// </summary>
        public static CancelFormEntity MapCancelForm(this CancelForm form)
        {
            if (form != null)
            {
                return new CancelFormEntity
                {
                    FormId = form.FormId,
                    WhoApproved = form.WhoApproved,
                    Creator = form.Creator,
                    DateCreated = form.DateCreated,
                    DateClosed = form.DateClosed,
                    FormState = form.FormState
                };
            }
            return null;
        }
        #endregion

        #region Alerts

        /// <summary>
        /// Mapping towards AlertEntity copies UserId but not the User object. The property name
        /// Ceator is used as it stands on both types.
        /// </summary>
        public static AlertEntity MapAlert(Alert limit)
        {
            if (limit != null)
            {
                return new AlertEntity
                {
                    AlertType = limit.AlertType,
                    DateCreated = limit.DateCreated,
                    Ceator = limit.Ceator,
                    AlertText = limit.AlertText,
                    UserId = limit.UserId,
                    Id = limit.Id
                };
            }
            return null;
        }

        /// <summary>
        /// Copies the same six scalars as the opposite overload and, in addition, maps the loaded
        /// user.
        /// </summary>
        public static Alert MapAlert(AlertEntity limit)
        {
            if (limit != null)
            {
                var alert = new Alert
                {
                    AlertType = limit.AlertType,
                    DateCreated = limit.DateCreated,
                    Ceator = limit.Ceator,
                    AlertText = limit.AlertText,
                    UserId = limit.UserId,
                    Id = limit.Id
                };

                // Because of this guard, MapUser is reached only when a user was loaded with the
                // alert. Otherwise alert.User stays unassigned and only UserId identifies the
                // owner.
                if (limit.User != null)
                {
                    alert.User = MapUser(limit.User);
                }

                return alert;
            }
            return null;
        }

        #endregion

        #region Leaven Balances

        /// <summary>
        /// Builds the working adjustment from the stored row. The closing balances
        /// are not read from fields of their own; they take the opening balances.
        /// </summary>
        public static LeaveAdjustment MapLeaveAdjustment(LeaveAdjustmentEntity history)
        {
            if (history != null)
            {
                // For example, a row with AccruedOpeningBalance 12 and AccruedAdjustment 3 maps to
                // AccruedClosingBalance 12, not 15. The adjustment values are carried in their own
                // properties.
                return new LeaveAdjustment
                {
                    AccruedAdjustment = history.AccruedAdjustment,
                    AccruedOpeningBalance = history.AccruedOpeningBalance,
                    DateAdjusted = history.DateAdjusted,
                    EarnedAdjustment = history.EarnedAdjustment,
                    EarnedOpeningBalance = history.EarnedOpeningBalance,
                    Id = history.Id,
                    LeaveBalanceId = history.LeaveBalanceId,
                    EntitlementId = history.EntitlementId,
                    Description = history.Description,
                    AccruedClosingBalance = history.AccruedOpeningBalance,
                    EarnedClosingBalance = history.EarnedOpeningBalance,
                    LastUpdated = history.LastUpdated,
                    UpdatedTo = history.UpdatedTo,
                    ManualAdjustment = history.ManualAdjustment
                };
            }
            return null;
        }

        /// <summary>
        /// AccruedClosingBalance and EarnedClosingBalance are not written to the entity. Only
        /// opening balances, adjustments, dates, description and identifiers survive, so mapping
        /// the entity back again sets the closing balances equal to the opening ones.
        /// </summary>
        public static LeaveAdjustmentEntity MapLeaveAdjustment(LeaveAdjustment history)
        {
            if (history != null)
            {
                return new LeaveAdjustmentEntity
                {
                    AccruedAdjustment = history.AccruedAdjustment,
                    AccruedOpeningBalance = history.AccruedOpeningBalance,
                    DateAdjusted = history.DateAdjusted,
                    EarnedAdjustment = history.EarnedAdjustment,
                    EarnedOpeningBalance = history.EarnedOpeningBalance,
                    Id = history.Id,
                    LeaveBalanceId = history.LeaveBalanceId,
                    EntitlementId = history.EntitlementId,
                    Description = history.Description,
                    LastUpdated = history.LastUpdated,
                    UpdatedTo = history.UpdatedTo,
                    ManualAdjustment = history.ManualAdjustment
                };
            }
            return null;
        }
        #endregion

        #region Leave Balance

        /// <summary>
        /// Builds a LeaveBalance together with its adjustment history and its user, in addition to
        /// the nine scalar fields.
        /// </summary>
        public static LeaveBalance MapLeaveBalance(LeaveBalanceEntity leaveBalance)
        {
            if (leaveBalance != null)
            {
                // Adjustments uses a null-conditional Select, so a null collection stays null
                // rather than becoming an empty list. Each element goes through the entity-to-item
                // MapLeaveAdjustment overload, so every adjustment in the list has closing
                // balances equal to its opening balances. ToList builds a new list, so later
                // changes to the entity's collection do not alter it.
                return new LeaveBalance
                {
                    Accrual = leaveBalance.Accrual,
                    ClosingBalance = leaveBalance.ClosingBalance,
                    Earned = leaveBalance.Earned,
                    EmployeeId = leaveBalance.EmployeeId,
                    EntitlementId = leaveBalance.EntitlementId,
                    Id = leaveBalance.Id,
                    LastUpdated = leaveBalance.LastUpdated,
                    Units = leaveBalance.Units,
                    UserId = leaveBalance.UserId,
                    Adjustments = leaveBalance.Adjustments?.Select(p => MapLeaveAdjustment(p)).ToList(),
                    User = MapUser(leaveBalance.User)
                };
            }
            return null;
        }

        /// <summary>
        /// The reverse mapping copies only the nine scalar fields. Adjustments and User are left
        /// unset, so neither the adjustment history nor the user is carried back on this path.
        /// </summary>
        public static LeaveBalanceEntity MapLeaveBalance(LeaveBalance leaveBalance)
        {
            if (leaveBalance != null)
            {
                return new LeaveBalanceEntity
                {
                    Accrual = leaveBalance.Accrual,
                    ClosingBalance = leaveBalance.ClosingBalance,
                    Earned = leaveBalance.Earned,
                    EmployeeId = leaveBalance.EmployeeId,
                    EntitlementId = leaveBalance.EntitlementId,
                    Id = leaveBalance.Id,
                    LastUpdated = leaveBalance.LastUpdated,
                    Units = leaveBalance.Units,
                    UserId = leaveBalance.UserId
                };
            }
            return null;
        }

        #endregion

        #region AdminPercentages

        /// <summary>
        /// As an extension on the entity, this can be called as entity.MapAdminPercentage(), while
        /// the overload below is an ordinary static call. Both copy the same five fields and apply
        /// no conversion to the percentage value.
        /// </summary>
        public static AdminPercentage MapAdminPercentage(this AdminPercentageEntity admin)
        {
            if (admin != null)
            {
                return new AdminPercentage
                {
                    EndDate = admin.EndDate,
                    Id = admin.Id,
                    Percentage = admin.Percentage,
                    StartDate = admin.StartDate,
                    FundingId = admin.FundingId
                };
            }
            return null;
        }

        /// <summary>
        /// Symmetric with the method above, so an admin percentage keeps all five fields unchanged
        /// across a round trip.
        /// </summary>
        public static AdminPercentageEntity MapAdminPercentage(AdminPercentage admin)
        {
            if (admin != null)
            {
                return new AdminPercentageEntity
                {
                    EndDate = admin.EndDate,
                    Id = admin.Id,
                    Percentage = admin.Percentage,
                    StartDate = admin.StartDate,
                    FundingId = admin.FundingId
                };
            }
            return null;
        }

        #endregion

        #region  Hazard Assessment

        /// <summary>
        /// Builds the full assessment view: the user's question list and answer list, each mapped
        /// element by element. Questions and Answers are read without a null-conditional, so both
        /// collections must be present on the entity. Each lambda call resolves to the
        /// MapHazardAssessment overload that matches the element type of its collection.
        /// </summary>
        public static HazardAssessment MapHazardAssessment(HazardAssessmentEntity assessment)
        {
            if (assessment != null)
            {
                return new HazardAssessment()
                {
                    UserId = assessment.UserId,
                    Questions = assessment.Questions.Select(p => MapHazardAssessment(p)).ToList(),
                    Answers = assessment.Answers.Select(p => MapHazardAssessment(p)).ToList()
                };
            }
            return null;
        }

        /// <summary>
        /// Only UserId is carried back. Questions and answers are mapped by their own overloads
        /// below, not by this one.
        /// </summary>
        public static HazardAssessmentEntity MapHazardAssessment(HazardAssessment assessment)
        {
            if (assessment != null)
            {
                return new HazardAssessmentEntity()
                {
                    UserId = assessment.UserId
                };
            }
            return null;
        }

        /// <summary>
        /// Question mappings copy Id, Archive, Expand and Question, and they copy the same four
        /// fields in both directions.
        /// </summary>
        public static HazardAssessmentQuestion MapHazardAssessment(HazardAssessmentQuestionEntity assessment)
        {
            if (assessment != null)
            {
                return new HazardAssessmentQuestion()
                {
                    Id = assessment.Id,
                    Archive = assessment.Archive,
                    Expand = assessment.Expand,
                    Question = assessment.Question
                };
            }
            return null;
        }

        public static HazardAssessmentQuestionEntity MapHazardAssessment(HazardAssessmentQuestion assessment)
        {
            if (assessment != null)
            {
                return new HazardAssessmentQuestionEntity()
                {
                    Id = assessment.Id,
                    Archive = assessment.Archive,
                    Expand = assessment.Expand,
                    Question = assessment.Question
                };
            }
            return null;
        }

        /// <summary>
        /// Mapping an answer towards its entity copies UpdatedById but not the UpdatedBy user
        /// object, so the editing user is linked by identifier alone.
        /// </summary>
        public static HazardAssessmentAnswerEntity MapHazardAssessment(HazardAssessmentAnswer assessment)
        {
            if (assessment != null)
            {
                return new HazardAssessmentAnswerEntity()
                {
                    Id = assessment.Id,
                    Answer = assessment.Answer,
                    QuestionId = assessment.QuestionId,
                    HazardAssessmentId = assessment.HazardAssessmentId,
                    ExpandedAnswer = assessment.ExpandedAnswer,
                    UpdatedById = assessment.UpdatedById,
                    LastUpdated = assessment.LastUpdated
                };
            }
            return null;
        }

        /// <summary>
        /// In this direction UpdatedBy is also mapped through MapUser. The call is made whether or
        /// not UpdatedBy was loaded, unlike the guarded call in MapAlert.
        /// </summary>
        public static HazardAssessmentAnswer MapHazardAssessment(HazardAssessmentAnswerEntity assessment)
        {
            if (assessment != null)
            {
                return new HazardAssessmentAnswer()
                {
                    Id = assessment.Id,
                    Answer = assessment.Answer,
                    QuestionId = assessment.QuestionId,
                    HazardAssessmentId = assessment.HazardAssessmentId,
                    ExpandedAnswer = assessment.ExpandedAnswer,
                    LastUpdated = assessment.LastUpdated,
                    UpdatedById = assessment.UpdatedById,
                    UpdatedBy = MapUser(assessment.UpdatedBy)
                };
            }
            return null;
        }

        #endregion

        #region Consent

        /// <summary>
        /// Unlike the media and Raldalio consent mappings towards their entities, this one also
        /// sets User by passing the item's user through MapUser, so the entity carries both the
        /// user object and UserId.
        /// </summary>
        public static NoConsentEntity MapConsent(NoConsent consent)
        {
            if (consent != null)
            {
                return new NoConsentEntity
                {
                    Id = consent.Id,
                    UserId = consent.UserId,
                    User = MapUser(consent.User),
                    Name = consent.Name,
                    Date = consent.Date,
                    Relationship = consent.Relationship,
                    Organization = consent.Organization
                };
            }
            return null;
        }

        /// <summary>
        /// Copies the same seven fields in the opposite direction, with User again passed through
        /// MapUser.
        /// </summary>
        public static NoConsent MapConsent(NoConsentEntity consent)
        {
            if (consent != null)
            {
                return new NoConsent
                {
                    Id = consent.Id,
                    UserId = consent.UserId,
                    User = MapUser(consent.User),
                    Name = consent.Name,
                    Date = consent.Date,
                    Relationship = consent.Relationship,
                    Organization = consent.Organization
                };
            }
            return null;
        }

        /// <summary>
        /// Media consents have no name, relationship or organisation fields. DateWithdrawn is
        /// copied as is, so a withdrawn consent keeps its withdrawal date after mapping.
        /// </summary>
        public static MediaConsent MapConsent(MediaConsentEntity consent)
        {
            if (consent != null)
            {
                return new MediaConsent
                {
                    Id = consent.Id,
                    UserId = consent.UserId,
                    User = MapUser(consent.User),
                    Date = consent.Date,
                    DateWithdrawn = consent.DateWithdrawn,
                    Type = consent.Type
                };
            }
            return null;
        }

        /// <summary>
        /// User is not set on the entity; only UserId links the consent to its user.
        /// </summary>
        public static MediaConsentEntity MapConsent(MediaConsent consent)
        {
            if (consent != null)
            {
                return new MediaConsentEntity
                {
                    Id = consent.Id,
                    UserId = consent.UserId,
                    Date = consent.Date,
                    DateWithdrawn = consent.DateWithdrawn,
                    Type = consent.Type
                };
            }
            return null;
        }

        /// <summary>
        /// These types spell the field Organisation, while NoConsent uses Organization. Each mapper
        /// uses the spelling of its own pair of types.
        /// </summary>
        public static RaldalioConsent MapConsent(RaldalioConsentEntity consent)
        {
            if (consent != null)
            {
                return new RaldalioConsent
                {
                    Id = consent.Id,
                    UserId = consent.UserId,
                    User = MapUser(consent.User),
                    Name = consent.Name,
                    DateAdded = consent.DateAdded,
                    DateWithdrawn = consent.DateWithdrawn,
                    Organisation = consent.Organisation,
                    Relationship = consent.Relationship
                };
            }
            return null;
        }

        /// <summary>
        /// As with media consent, the reverse path copies UserId but not User.
        /// </summary>
        public static RaldalioConsentEntity MapConsent(RaldalioConsent consent)
        {
            if (consent != null)
            {
                return new RaldalioConsentEntity
                {
                    Id = consent.Id,
                    UserId = consent.UserId,
                    Name = consent.Name,
                    DateAdded = consent.DateAdded,
                    DateWithdrawn = consent.DateWithdrawn,
                    Organisation = consent.Organisation,
                    Relationship = consent.Relationship
                };
            }
            return null;
        }

        #endregion

        #region Ethnicity

        /// <summary>
        /// The language and ethnicity mappers are plain field copies. Languages carry Id and Name,
        /// and ethnicities also carry Type.
        /// </summary>
        public static Languages MapLanguages(LanguageEntity languages)
        {
            if (languages != null)
            {
                return new Languages
                {
                    Id = languages.Id,
                    Name = languages.Name
                };
            }
            return null;
        }

        public static LanguageEntity MapLanguages(Languages languages)
        {
            if (languages != null)
            {
                return new LanguageEntity
                {
                    Id = languages.Id,
                    Name = languages.Name
                };
            }
            return null;
        }

        public static Ethnicity MapEthnicities(EthnicityEntity ethnicity)
        {
            if (ethnicity != null)
            {
                return new Ethnicity
                {
                    Id = ethnicity.Id,
                    Name = ethnicity.Name,
                    Type = ethnicity.Type
                };
            }
            return null;
        }

        public static EthnicityEntity MapEthnicities(Ethnicity Ethnicities)
        {
            if (Ethnicities != null)
            {
                return new EthnicityEntity
                {
                    Id = Ethnicities.Id,
                    Name = Ethnicities.Name,
                    Type = Ethnicities.Type
                };
            }
            return null;
        }

        #endregion

        #region Other Training

        /// <summary>
        /// Three kinds of training record are mapped in pairs. Other training carries Type, health
        /// training carries Level and DateStarted, and further training carries only Details and
        /// DateCompleted besides its identifiers.
        /// </summary>
        public static OtherTrainingEntity MapOtherTraining(OtherTraining training)
        {
            if (training != null)
            {
                return new OtherTrainingEntity
                {
                    Id = training.Id,
                    UserId = training.UserId,
                    Type = training.Type,
                    Details = training.Details,
                    DateCompleted = training.DateCompleted
                };
            }
            return null;
        }

        public static OtherTraining MapOtherTraining(OtherTrainingEntity training)
        {
            if (training != null)
            {
                return new OtherTraining
                {
                    Id = training.Id,
                    UserId = training.UserId,
                    Type = training.Type,
                    Details = training.Details,
                    DateCompleted = training.DateCompleted
                };
            }
            return null;
        }

        #endregion

        #region HealthTraining

        /// <summary>
        /// Both health training directions copy the same six fields, so DateStarted and
        /// DateCompleted are kept across a round trip.
        /// </summary>
        public static HealthTraining MapHealthTraining(HealthTrainingEntity training)
        {
            if (training != null)
            {
                return new HealthTraining
                {
                    Id = training.Id,
                    UserId = training.UserId,
                    Level = training.Level,
                    Details = training.Details,
                    DateCompleted = training.DateCompleted,
                    DateStarted = training.DateStarted
                };
            }
            return null;
        }
        public static HealthTrainingEntity MapHealthTraining(HealthTraining training)
        {
            if (training != null)
            {
                return new HealthTrainingEntity
                {
                    Id = training.Id,
                    UserId = training.UserId,
                    Level = training.Level,
                    Details = training.Details,
                    DateCompleted = training.DateCompleted,
                    DateStarted = training.DateStarted
                };
            }
            return null;
        }

        #endregion

        #region Further Training

        public static FurtherTraining MapFurtherTraining(FurtherTrainingEntity training)
        {
            if (training != null)
            {
                return new FurtherTraining
                {
                    Id = training.Id,
                    UserId = training.UserId,
                    Details = training.Details,
                    DateCompleted = training.DateCompleted
                };
            }
            return null;
        }

        public static FurtherTrainingEntity MapFurtherTraining(FurtherTraining training)
        {
            if (training != null)
            {
                return new FurtherTrainingEntity
                {
                    Id = training.Id,
                    UserId = training.UserId,
                    Details = training.Details,
                    DateCompleted = training.DateCompleted
                };
            }
            return null;
        }

        #endregion

        #region Staff Training

        /// <summary>
        /// Gathers the three training lists for one user. Each list is null-propagated on its own.
        /// For example, an entity with HealthTraining null and two FurtherTraining rows yields
        /// HealthTraining null and a two-item FurtherTraining list, while OtherTraining is mapped
        /// or left null according to its own source.
        /// </summary>
        public static StaffTraining MapStaffTraining(StaffTrainingEntity training)
        {
            if (training != null)
            {
                return new StaffTraining
                {
                    UserId = training.UserId,
                    HealthTraining = training.HealthTraining?.Select(p => MapHealthTraining(p)).ToList(),
                    FurtherTraining = training.FurtherTraining?.Select(p => MapFurtherTraining(p)).ToList(),
                    OtherTraining = training.OtherTraining?.Select(p => MapOtherTraining(p)).ToList()
                };
            }
            return null;
        }

        /// <summary>
        /// Only UserId is kept. The three lists are not mapped back, so individual training rows
        /// have to go through their own mapping methods.
        /// </summary>
        public static StaffTrainingEntity MapStaffTraining(StaffTraining training)
        {
            if (training != null)
            {
                return new StaffTrainingEntity
                {
                    UserId = training.UserId
                };
            }
            return null;
        }


        #endregion

        #region Help and Support

        /// <summary>
        /// The type name AboutMeEntitiy is used as it stands. Both directions copy the same eight
        /// fields, so a round trip keeps everything held in these properties.
        /// </summary>
        public static AboutMe MapAboutMe(AboutMeEntitiy aboutMe)
        {
            if (aboutMe != null)
            {
                return new AboutMe()
                {
                    CoordinationHours = aboutMe.CoordinationHours,
                    HopesAndAmbitions = aboutMe.HopesAndAmbitions,
                    HowCanIKeepSafe = aboutMe.HowCanIKeepSafe,
                    SupportHours = aboutMe.SupportHours,
                    WhatNeedsToChange = aboutMe.WhatNeedsToChange,
                    WhatWorksWell = aboutMe.WhatWorksWell,
                    WhoAmI = aboutMe.WhoAmI,
                    UserId = aboutMe.UserId
                };
            }
            return null;
        }

        public static AboutMeEntitiy MapAboutMe(AboutMe aboutMe)
        {
            if (aboutMe != null)
            {
                return new AboutMeEntitiy()
                {
                    CoordinationHours = aboutMe.CoordinationHours,
                    HopesAndAmbitions = aboutMe.HopesAndAmbitions,
                    HowCanIKeepSafe = aboutMe.HowCanIKeepSafe,
                    SupportHours = aboutMe.SupportHours,
                    WhatNeedsToChange = aboutMe.WhatNeedsToChange,
                    WhatWorksWell = aboutMe.WhatWorksWell,
                    WhoAmI = aboutMe.WhoAmI,
                    UserId = aboutMe.UserId
                };
            }
            return null;
        }

        #endregion

        #region Life and Wellness

        /// <summary>
        /// Builds the author, user, service line, body sections and signees as nested items
        /// alongside the scalar fields. Body and Signees are read without a null-conditional, so
        /// both collections must be present on the entity. Body sections keep the order of the
        /// entity collection, because no sorting is applied here, unlike in
        /// MapServiceAgreementTitle.
        /// </summary>
        public static ServiceAgreement MapServiceAgreement(this ServiceAgreementEntity agreement)
        {
            if (agreement != null)
            {
                return new ServiceAgreement()
                {
                    Id = agreement.Id,
                    Author = MapUser(agreement.Author),
                    AuthorId = agreement.AuthorId,
                    DateSigned = agreement.DateSigned,
                    Status = agreement.Status,
                    DateCreated = agreement.DateCreated,
                    ServiceLineId = agreement.ServiceLineId,
                    ServiceLine = Mapper.MapServiceLine(agreement.ServiceLine, null, mapUser: false),
                    DateSubmitted = agreement.DateSubmitted,
                    User = MapUser(agreement.User),
                    UserId = agreement.UserId,
                    Body = agreement.Body.Select(p => MapServiceAgreementBody(p)).ToList(),
                    Signees = agreement.Signees.Select(p => MapServiceAgreementSignee(p)).ToList(),
                    Submitted = agreement.Submitted,
                    AddressStatus = agreement.AddressStatus,
                    HoursStatus = agreement.HoursStatus,
                    CoordinationHours = agreement.CoordinationHours,
                    SupportHours = agreement.SupportHours
                };
            }
            return null;
        }

        /// <summary>
        /// The reverse mapping keeps only scalars and the foreign keys AuthorId, ServiceLineId and
        /// UserId. Author, User, ServiceLine, Body and Signees are left unset, so sections and
        /// signees are mapped separately through their own methods.
        /// </summary>
        public static ServiceAgreementEntity MapServiceAgreement(this ServiceAgreement agreement)
        {
            if (agreement != null)
            {
                return new ServiceAgreementEntity()
                {
                    Id = agreement.Id,
                    AuthorId = agreement.AuthorId,
                    DateSigned = agreement.DateSigned,
                    Status = agreement.Status,
                    DateCreated = agreement.DateCreated,
                    ServiceLineId = agreement.ServiceLineId,
                    UserId = agreement.UserId,
                    DateSubmitted = agreement.DateSubmitted,
                    Submitted = agreement.Submitted,
                    AddressStatus = agreement.AddressStatus,
                    HoursStatus = agreement.HoursStatus,
                    CoordinationHours = agreement.CoordinationHours,
                    SupportHours = agreement.SupportHours
                };
            }
            return null;
        }

        /// <summary>
        /// In both signee directions Signature is passed through MapDocument, so the signature is
        /// mapped as a nested document. ServiceAgreementId is what ties the signee to its
        /// agreement.
        /// </summary>
        public static Items.ServiceAgreementSignee MapServiceAgreementSignee(ServiceAgreementSigneeEntity signee)
        {
            if (signee != null)
            {
                return new Items.ServiceAgreementSignee()
                {
                    Id = signee.Id,
                    DateTime = signee.DateTime,
                    Name = signee.Name,
                    Relationship = signee.Relationship,
                    ServiceAgreementId = signee.ServiceAgreementId,
                    Signature = MapDocument(signee.Signature)
                };
            }
            return null;
        }

        public static ServiceAgreementSigneeEntity MapServiceAgreementSignee(this Items.ServiceAgreementSignee signee)
        {
            if (signee != null)
            {
                return new ServiceAgreementSigneeEntity()
                {
                    Id = signee.Id,
                    DateTime = signee.DateTime,
                    Name = signee.Name,
                    Relationship = signee.Relationship,
                    ServiceAgreementId = signee.ServiceAgreementId,
                    Signature = MapDocument(signee.Signature)
                };
            }
            return null;
        }

        /// <summary>
        /// IsImage and ImageId are copied together, so a section marked as an image keeps the
        /// identifier of its image in both directions.
        /// </summary>
        public static ServiceAgreementBody MapServiceAgreementBody(this ServiceAgreementBodyEntity component)
        {
            if (component != null)
            {
                return new ServiceAgreementBody
                {
                    Id = component.Id,
                    Title = component.Title,
                    Body = component.Body,
                    SubHeading = component.SubHeading,
                    Center = component.Center,
                    ServiceAgreementId = component.ServiceAgreementId,
                    IsImage = component.IsImage,
                    ImageId = component.ImageId
                };
            }
            return null;
        }

        public static ServiceAgreementBodyEntity MapServiceAgreementBody(this ServiceAgreementBody component)
        {
            if (component != null)
            {
                return new ServiceAgreementBodyEntity()
                {
                    Id = component.Id,
                    Title = component.Title,
                    Body = component.Body,
                    SubHeading = component.SubHeading,
                    Center = component.Center,
                    ServiceAgreementId = component.ServiceAgreementId,
                    ImageId = component.ImageId,
                    IsImage = component.IsImage
                };
            }
            return null;
        }

        /// <summary>
        /// The template overloads share the name MapServiceAgreementBody with the section overloads
        /// and are told apart by argument type. Template sections carry Order, which
        /// MapServiceAgreementTitle uses to sort them.
        /// </summary>
        public static ServiceAgreementBodyTemplate MapServiceAgreementBody(this ServiceAgreementBodyTemplateEntity component)
        {
            if (component != null)
            {
                return new ServiceAgreementBodyTemplate
                {
                    Id = component.Id,
                    TitleId = component.TitleId,
                    Value = component.Value,
                    SubHeading = component.SubHeading,
                    Order = component.Order,
                    Name = component.Name
                };
            }
            return null;
        }

        public static ServiceAgreementBodyTemplateEntity MapServiceAgreementBody(this ServiceAgreementBodyTemplate component)
        {
            if (component != null)
            {
                return new ServiceAgreementBodyTemplateEntity
                {
                    Id = component.Id,
                    TitleId = component.TitleId,
                    Value = component.Value,
                    SubHeading = component.SubHeading,
                    Order = component.Order,
                    Name = component.Name
                };
            }
            return null;
        }

        /// <summary>
        /// Builds a title template together with its service type and body templates. The body
        /// templates are mapped and then sorted by Order, ascending. OrderBy is stable, so entity
        /// entries A, B, C with orders 3, 1, 1 come out as B, C, A. Title.Body has no
        /// null-conditional, so the entity must carry a body collection. The entity's Compulsory
        /// value is copied into the item's Compulsary.
        /// </summary>
        public static ServiceAgreementTitleTemplate MapServiceAgreementTitle(this ServiceAgreementTitleTemplateEntity title)
        {
            if (title != null)
            {
                return new ServiceAgreementTitleTemplate
                {
                    Id = title.Id,
                    Title = title.Title,
                    ServiceTypeId = title.ServiceTypeId,
                    ServiceType = Mapper.MapServiceType(title.ServiceType),
                    Body = title.Body.Select(p => MapServiceAgreementBody(p)).ToList().OrderBy(p => p.Order).ToList(),
                    Type = title.Type,
                    Order = title.Order,
                    AtEnd = title.AtEnd,
                    Compulsary = title.Compulsory
                };
            }
            return null;
        }

        /// <summary>
        /// The reverse mapping drops ServiceType and Body and keeps ServiceTypeId. It copies
        /// Compulsary back into Compulsory.
        /// </summary>
        public static ServiceAgreementTitleTemplateEntity MapServiceAgreementTitle(this ServiceAgreementTitleTemplate title)
        {
            if (title != null)
            {
                return new ServiceAgreementTitleTemplateEntity
                {
                    Id = title.Id,
                    Title = title.Title,
                    ServiceTypeId = title.ServiceTypeId,
                    Order = title.Order,
                    Type = title.Type,
                    AtEnd = title.AtEnd,
                    Compulsory = title.Compulsary
                };
            }
            return null;
        }

        /// <summary>
        /// Only the direction towards DomainSupportNeedsEntity is defined here. The six fields are
        /// copied one to one, with no nested objects.
        /// </summary>
        public static Entity.DomainSupportNeedsEntity MapDomainSupportNeeds(DomainSupportNeeds life)
        {
            if (life != null)
            {
                return new Entity.DomainSupportNeedsEntity()
                {
                    DomainItemId = life.DomainItemId,
                    HourRequired = life.HourRequired,
                    HowWillYouBeSupported = life.HowWillYouBeSupported,
                    WhoWillSupportYou = life.WhoWillSupportYou,
                    Value = life.Value,
                    Id = life.Id
                };
            }
            return null;
        }
        #endregion
    }
}
