/*
 * Converts between the item types in Raldalio.Entity.Items and the persisted entity types, mostly
 * through pairs of overloads, one for each direction. Each mapper returns null for null input;
 * otherwise it copies fields one by one into a new object and never changes the source. Display
 * fields such as FullName, ClientName and Supervisor are read only in the entity-to-item
 * direction, from loaded User, Client or Parent navigations. Graph-walking mappers
 * (MapProgressNote, MapGoal, MapServiceDocument) share a HashSet<object> with MapUser and
 * MapClaim, so a single set should be passed down one object graph to keep cycles from recursing
 * forever.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;

namespace Raldalio.Entity
{
    public static partial class Mapper
    {
        #region Login
        /// <summary>
        /// Builds a LoginEntity from a Login, copying credentials, the PC fields and the
        /// impersonation token as they are. Each mobile is converted through MapMobile, and a null
        /// Mobiles list stays null because of the ?. operator; no empty list is created.
        /// </summary>
        public static LoginEntity MapLogin(this Login login)
        {
            return login != null
                ? new LoginEntity
                {
                    Key = login.Key, LoginId = login.LoginId, Password = login.Password, Pin = login.Pin, Username = login.Username, LastLoggedIn = login.LastLoggedIn, Mobiles = login.Mobiles?.Select(p => MapMobile(p)).ToList(), MobileDeviceLimit = login.MobileDeviceLimit, UsingTempPassword = login.UsingTempPassword, PCActive = login.PCActive, ImpersonationToken = login.ImpersonationToken, PCVersion = login.PCVersion
                }
                : null;
        }

        /// <summary>
        /// Reverse of the Login-to-entity overload, with the same field set and the same handling
        /// of Mobiles. The two overloads differ only in parameter type, so C# chooses by the static
        /// type of the argument.
        /// </summary>
        public static Login MapLogin(this LoginEntity login)
        {
            return login != null
                ? new Login
                {
                    Key = login.Key, LoginId = login.LoginId, Password = login.Password, Pin = login.Pin, Username = login.Username, LastLoggedIn = login.LastLoggedIn, Mobiles = login.Mobiles?.Select(p => MapMobile(p)).ToList(), MobileDeviceLimit = login.MobileDeviceLimit, UsingTempPassword = login.UsingTempPassword, PCActive = login.PCActive, ImpersonationToken = login.ImpersonationToken, PCVersion = login.PCVersion
                }
                : null;
        }
        #endregion

        #region Progress Note
        /// <summary>
        /// Copies only the flat fields into the entity. Navigation objects are not touched, so
        /// AuthorObj and User are never set from here, and only the ids link the saved note to its
        /// author and user.
        /// </summary>
        public static ProgressNoteEntity MapProgressNote(this ProgressNote note)
        {
            return note != null
                ? new ProgressNoteEntity
                {
                    Author = note.Author, Category = note.Category, ClientName = note.ClientName, Date = note.Date, EditedBy = note.EditedBy, Id = note.Id, Note = note.Note, Title = note.Title, UserId = note.UserId, AuthorId = note.AuthorId, ViewStatus = note.ViewStatus, CategoryStaff = note.CategoryStaff
                }
                : null;
        }

        /// <summary>
        /// The optional set tracks objects already visited while mapping one graph. A note the set
        /// already holds returns null, which ends a cycle such as note → user → notes → same note.
        /// Callers that walk a user graph should pass their own set rather than rely on the
        /// default.
        /// </summary>
        public static ProgressNote MapProgressNote(this ProgressNoteEntity note, HashSet<object> hashSet = null)
        {
            // A null set means this is the top-level call. A fresh set is created so that MapUser
            // further down has somewhere to record what it visits.
            if (hashSet == null)
                hashSet = new HashSet<object>();
            else if (!hashSet.Contains(note))
                hashSet.Add(note);
            else
                return null;

            // Author is taken from the author's FullName, not from the stored Author column, and
            // CoordinatorId comes from the user's ParentId. Both are null when the navigation is
            // not loaded. User is mapped with the shared set, so a user already seen in this graph
            // is handled by MapUser's own check.
            return note != null
                ? new ProgressNote
                {
                    Author = note?.AuthorObj?.FullName, Category = note.Category, ClientName = note.ClientName, CoordinatorId = note.User?.ParentId, Date = note.Date, EditedBy = note.EditedBy, Id = note.Id, Note = note.Note, Title = note.Title, UserId = note.UserId, AuthorId = note.AuthorId, User = MapUser(note.User, hashSet), ViewStatus = note.ViewStatus, CategoryStaff = note.CategoryStaff
                }
                : null;
        }
        #endregion

        #region Routine
        /// <summary>
        /// Plain field copy. TaskLenght is kept with the spelling of the property on both types, so
        /// renaming it on one side alone breaks this mapper and its reverse.
        /// </summary>
        public static RoutineEntity MapRoutine(this Routine routine)
        {
            return routine != null
                ? new RoutineEntity
                {
                    DayofWeek = routine.DayofWeek, Id = routine.Id, Note = routine.Note, TimeofDay = routine.TimeofDay, UserId = routine.UserId, Equipment = routine.Equipment, TaskLenght = routine.TaskLenght, TaskOrService = routine.TaskOrService
                }
                : null;
        }

        /// <summary>
        /// Mirror of the Routine-to-entity mapper with the same eight fields, so a round trip keeps
        /// every value the two types share.
        /// </summary>
        public static Routine MapRoutine(this RoutineEntity routine)
        {
            return routine != null
                ? new Routine
                {
                    DayofWeek = routine.DayofWeek, Id = routine.Id, Note = routine.Note, TimeofDay = routine.TimeofDay, UserId = routine.UserId, Equipment = routine.Equipment, TaskLenght = routine.TaskLenght, TaskOrService = routine.TaskOrService
                }
                : null;
        }
        #endregion

        #region Staff Review
        /// <summary>
        /// Copies the five stored review fields. FullName exists only on the item side and is not
        /// written back.
        /// </summary>
        public static StaffReviewEntity MapStaffReview(this StaffReview review)
        {
            return review != null
                ? new StaffReviewEntity
                {
                    CompletedDate = review.CompletedDate, UserId = review.UserId, Id = review.Id, ReviewDate = review.ReviewDate, ReviewType = review.ReviewType
                }
                : null;
        }

        /// <summary>
        /// FullName is read through review.User without a null check, so the entity must arrive
        /// with User loaded or this throws NullReferenceException.
        /// </summary>
        public static StaffReview MapStaffReview(this StaffReviewEntity review)
        {
            return review != null
                ? new StaffReview
                {
                    CompletedDate = review.CompletedDate, UserId = review.UserId, Id = review.Id, FullName = review.User.FullName, ReviewDate = review.ReviewDate, ReviewType = review.ReviewType
                }
                : null;
        }
        #endregion

        #region Time Period
        /// <summary>
        /// Copies Id, Start and End as they are. No check is made that Start comes before End, so
        /// any period is passed through unchanged.
        /// </summary>
        public static TimePeriodEntity MapTimePeriod(this TimePeriod period)
        {
            return period != null
                ? new TimePeriodEntity
                {
                    Id = period.Id, End = period.End, Start = period.Start,
                }
                : null;
        }

        /// <summary>
        /// Reverse of the period mapper, with the same three fields and no validation.
        /// </summary>
        public static TimePeriod MapTimePeriod(this TimePeriodEntity period)
        {
            return period != null
                ? new TimePeriod
                {
                    Id = period.Id, End = period.End, Start = period.Start,
                }
                : null;
        }
        #endregion

        #region Unclaimed Appointment
        /// <summary>
        /// Stores only ClientId and StaffId; the Client and Staff objects on the item are not
        /// carried into the entity.
        /// </summary>
        public static UnclaimedAppointmentEntity MapUnclaimedAppointment(this UnclaimedAppointment appointment)
        {
            return appointment != null
                ? new UnclaimedAppointmentEntity
                {
                    ClientId = appointment.ClientId, StaffId = appointment.StaffId, Start = appointment.Start, End = appointment.End, Id = appointment.Id, Status = appointment.Status, Type = appointment.Type, Note = appointment.Note
                }
                : null;
        }

        /// <summary>
        /// Client and Staff are mapped through MapUser with no visited set, so each call begins its
        /// own tracking. The ids are copied as well, which keeps them available when a navigation
        /// was not loaded and maps to null.
        /// </summary>
        public static UnclaimedAppointment MapUnclaimedAppointment(this UnclaimedAppointmentEntity appointment)
        {
            return appointment != null
                ? new UnclaimedAppointment
                {
                    ClientId = appointment.ClientId, Client = MapUser(appointment.Client), StaffId = appointment.StaffId, Staff = MapUser(appointment.Staff), Start = appointment.Start, End = appointment.End, Id = appointment.Id, Status = appointment.Status, Type = appointment.Type, Note = appointment.Note
                }
                : null;
        }
        #endregion

        #region Incident Forms
        /// <summary>
        /// Copies every incident field into the entity. DateFiled is filled from form.Date, so the
        /// filing date saved is the incident date held on the item.
        /// </summary>
        public static IncidentFormEntity MapIncidentForm(this IncidentForm form)
        {
            return form != null
                ? new IncidentFormEntity
                {
                    ActionsTaken = form.ActionsTaken, ClientId = form.ClientId, Date = form.Date, DateClosed = form.DateClosed, DateCreated = form.DateCreated, DateFamilyContacted = form.DateFamilyContacted, DateFiled = form.Date, DateOfDebrief = form.DateOfDebrief, DateSentToServiceManager = form.DateSentToServiceManager, DescribeTheIncident = form.DescribeTheIncident, End = form.End, EventsBeforeTheIncident = form.EventsBeforeTheIncident, FamilyComments = form.FamilyComments, FamilyContacted = form.FamilyContacted, FamilyMemberContacted = form.FamilyMemberContacted, IncidentFormState = form.IncidentFormState, FormType = form.FormType, FurtherActionComments = form.FurtherActionComments, FurtherActionRequired = form.FurtherActionRequired, GuidelinesFollowed = form.GuidelinesFollowed, Id = form.Id, NatureOfIncident = form.NatureOfIncident, OtherPeopleInvolved = form.OtherPeopleInvolved, RelevantPlan = form.RelevantPlan, ServiceCoordinatorComments = form.ServiceCoordinatorComments, ServiceManagerComments = form.ServiceManagerComments, Start = form.Start, TypeOfIncident = form.TypeOfIncident, UserId = form.UserId, FormState = form.FormState, GeneralManagerId = form.GeneralManagerId, GeneralManagerName = form.GeneralManagerName
                }
                : null;
        }

        /// <summary>
        /// FullName uses form.User without a null check, so User must be loaded. ClientName and
        /// Supervisor use ?., so a missing Client or missing client Parent gives null. Supervisor
        /// here is the client's Parent, not the staff member's.
        /// </summary>
        public static IncidentForm MapIncidentForm(this IncidentFormEntity form)
        {
            return form != null
                ? new IncidentForm
                {
                    ActionsTaken = form.ActionsTaken, ClientId = form.ClientId, Date = form.Date, DateClosed = form.DateClosed, DateCreated = form.DateCreated, DateFamilyContacted = form.DateFamilyContacted, DateOfDebrief = form.DateOfDebrief, DateSentToServiceManager = form.DateSentToServiceManager, DescribeTheIncident = form.DescribeTheIncident, End = form.End, EventsBeforeTheIncident = form.EventsBeforeTheIncident, FamilyComments = form.FamilyComments, FamilyContacted = form.FamilyContacted, FamilyMemberContacted = form.FamilyMemberContacted, IncidentFormState = form.IncidentFormState, FormType = form.FormType, FurtherActionComments = form.FurtherActionComments, FurtherActionRequired = form.FurtherActionRequired, GuidelinesFollowed = form.GuidelinesFollowed, Id = form.Id, NatureOfIncident = form.NatureOfIncident, OtherPeopleInvolved = form.OtherPeopleInvolved, RelevantPlan = form.RelevantPlan, ServiceCoordinatorComments = form.ServiceCoordinatorComments, ServiceManagerComments = form.ServiceManagerComments, Start = form.Start, TypeOfIncident = form.TypeOfIncident, UserId = form.UserId, FullName = form.User.FullName, ClientName = form.Client?.FullName, Supervisor = form.Client?.Parent?.FullName, FormState = form.FormState, GeneralManagerId = form.GeneralManagerId, GeneralManagerName = form.GeneralManagerName
                }
                : null;
        }
        #endregion

        #region Leave Forms
        /// <summary>
        /// Appointments always starts as a new empty list, so appointments on the item are never
        /// copied. CancelForm is converted by MapCancelForm with its default argument.
        /// </summary>
        public static LeaveFormEntity MapLeaveForm(this LeaveForm form)
        {
            return form != null
                ? new LeaveFormEntity
                {
                    UserId = form.UserId, ClientId = form.ClientId, DateClosed = form.DateClosed, DateCreated = form.DateCreated, EndDate = form.EndDate, LeaveFormState = form.LeaveFormState, FormType = form.FormType, Id = form.Id, LeaveTypeId = form.LeaveTypeId, RelationshipToDeceased = form.RelationshipToDeceased, StartDate = form.StartDate, Appointments = new List<AppointmentEntity>(), Note = form.Note, FormState = form.FormState, ManagerNote = form.ManagerNote, CancelFormState = form.CancelFormState, CancelForm = form.CancelForm.MapCancelForm()
                }
                : null;
        }

        /// <summary>
        /// Creator and FullName both come from the user's FullName, and Supervisor is the user's
        /// Parent. LeaveType is converted by MapAppointmentType from the navigation. CancelForm is
        /// mapped with true, while MapForm passes false.
        /// </summary>
        public static LeaveForm MapLeaveForm(this LeaveFormEntity form)
        {
            return form != null
                ? new LeaveForm
                {
                    UserId = form.UserId, ClientId = form.ClientId, DateClosed = form.DateClosed, DateCreated = form.DateCreated, EndDate = form.EndDate, LeaveFormState = form.LeaveFormState, FormType = form.FormType, Id = form.Id, LeaveType = form.LeaveType.MapAppointmentType(), LeaveTypeId = form.LeaveTypeId, RelationshipToDeceased = form.RelationshipToDeceased, StartDate = form.StartDate, Creator = form.User?.FullName, FullName = form.User?.FullName, Supervisor = form.User?.Parent?.FullName, Note = form.Note, FormState = form.FormState, ManagerNote = form.ManagerNote, CancelFormState = form.CancelFormState, CancelForm = form.CancelForm.MapCancelForm(true)
                }
                : null;
        }
        #endregion

        #region Forms
        /// <summary>
        /// Goal takes the goal's Value through form.Goal without a null check, so the Goal
        /// navigation must be loaded. The entity property CoordinatorsComments is renamed to
        /// CoordinatorComments on the item.
        /// </summary>
        public static ClientReviewForm MapClientReviewForm(this ClientReviewFormEntity form)
        {
            return form != null
                ? new ClientReviewForm
                {
                    AdditionalComments = form.AdditionalComments, FullName = form.User?.FullName, ClientId = form.ClientId, ClientName = form.Client?.FullName, Supervisor = form.User?.Parent?.FullName, Creator = form.User?.FullName, DateClosed = form.DateClosed, DateCreated = form.DateCreated, FormType = form.FormType, Id = form.Id, UserId = form.UserId, CoordinatorComments = form.CoordinatorsComments, DevelopSolutions = form.DevelopSolutions, GoalId = form.GoalId, HowSuccessful = form.HowSuccessful, StepsToward = form.StepsToward, WhatPreventedYou = form.WhatPreventedYou, Goal = form.Goal.Value, FormState = form.FormState
                }
                : null;
        }

        /// <summary>
        /// Only stored fields and GoalId are copied. The Goal text and the name fields shown on the
        /// item are not written back, and CoordinatorComments goes into CoordinatorsComments.
        /// </summary>
        public static ClientReviewFormEntity MapClientReviewForm(this ClientReviewForm form)
        {
            return form != null
                ? new ClientReviewFormEntity
                {
                    AdditionalComments = form.AdditionalComments, ClientId = form.ClientId, DateClosed = form.DateClosed, DateCreated = form.DateCreated, FormType = form.FormType, Id = form.Id, UserId = form.UserId, CoordinatorsComments = form.CoordinatorComments, DevelopSolutions = form.DevelopSolutions, GoalId = form.GoalId, HowSuccessful = form.HowSuccessful, StepsToward = form.StepsToward, WhatPreventedYou = form.WhatPreventedYou, FormState = form.FormState
                }
                : null;
        }

        /// <summary>
        /// Maps the fields shared by the base form types. When loadCancelForm is false, CancelForm
        /// stays null and MapCancelForm is not called, which lets a caller skip mapping the nested
        /// cancel form.
        /// </summary>
        public static Forms MapForm(this FormsEntity form, bool loadCancelForm = true)
        {
            return form != null
                ? new Forms
                {
                    FullName = form.User?.FullName, ClientId = form.ClientId, ClientName = form.Client?.FullName, Supervisor = form.User?.Parent?.FullName, Creator = form.User?.FullName, DateClosed = form.DateClosed, DateCreated = form.DateCreated, FormType = form.FormType, Id = form.Id, UserId = form.UserId, FormState = form.FormState, CancelForm = loadCancelForm ? form.CancelForm.MapCancelForm(false) : null
                }
                : null;
        }

        /// <summary>
        /// Shared form header fields plus the four nomination fields. Unlike MapForm, it does not
        /// map CancelForm; only CancelFormState is copied.
        /// </summary>
        public static SupportWorkerNominationForm MapSupportWorkerNominationForm(this SupportWorkerNominationFormEntity form)
        {
            return form != null
                ? new SupportWorkerNominationForm
                {
                    FullName = form.User?.FullName, ClientId = form.ClientId, ClientName = form.Client?.FullName, Supervisor = form.User?.Parent?.FullName, Creator = form.User?.FullName, DateClosed = form.DateClosed, DateCreated = form.DateCreated, FormType = form.FormType, Id = form.Id, UserId = form.UserId, FormState = form.FormState, CancelFormState = form.CancelFormState, YourName = form.YourName, SupportWorkerName = form.SupportWorkerName, ReasonForNomination = form.ReasonForNomination, DateOfNomination = form.DateOfNomination
                }
                : null;
        }

        /// <summary>
        /// Shared form header fields plus phone, email and the change description, all copied as
        /// they are. Display names come from the User and Client navigations through ?..
        /// </summary>
        public static ChangeOfDetailsForm MapChangeOfDetailsForm(this ChangeOfDetailsFormEntity form)
        {
            return form != null
                ? new ChangeOfDetailsForm
                {
                    FullName = form.User?.FullName, ClientId = form.ClientId, ClientName = form.Client?.FullName, Supervisor = form.User?.Parent?.FullName, Creator = form.User?.FullName, DateClosed = form.DateClosed, DateCreated = form.DateCreated, FormType = form.FormType, Id = form.Id, UserId = form.UserId, FormState = form.FormState, CancelFormState = form.CancelFormState, PhoneNumber = form.PhoneNumber, Email = form.Email, WhatHasChanged = form.WhatHasChanged
                }
                : null;
        }

        /// <summary>
        /// Shared form header fields plus employee name, code, completion date and the
        /// acknowledgement flag, copied as they are.
        /// </summary>
        public static InductionInfoForm MapInductionInfoForm(this InductionInfoFormEntity form)
        {
            return form != null
                ? new InductionInfoForm
                {
                    FullName = form.User?.FullName, ClientId = form.ClientId, ClientName = form.Client?.FullName, Supervisor = form.User?.Parent?.FullName, Creator = form.User?.FullName, DateClosed = form.DateClosed, DateCreated = form.DateCreated, FormType = form.FormType, Id = form.Id, UserId = form.UserId, FormState = form.FormState, CancelFormState = form.CancelFormState, EmployeeName = form.EmployeeName, EmployeeCode = form.EmployeeCode, DateCompleted = form.DateCompleted, HasReadInformation = form.HasReadInformation
                }
                : null;
        }

        /// <summary>
        /// Copies only the shared form header fields and CancelFormState; no request-specific field
        /// is read from the entity.
        /// </summary>
        public static HopCardRequestForm MapHopCardRequestForm(this HopCardRequestFormEntity form)
        {
            return form != null
                ? new HopCardRequestForm
                {
                    FullName = form.User?.FullName, ClientId = form.ClientId, ClientName = form.Client?.FullName, Supervisor = form.User?.Parent?.FullName, Creator = form.User?.FullName, DateClosed = form.DateClosed, DateCreated = form.DateCreated, FormType = form.FormType, Id = form.Id, UserId = form.UserId, FormState = form.FormState, CancelFormState = form.CancelFormState
                }
                : null;
        }

        /// <summary>
        /// Copies only the shared form header fields and CancelFormState, the same set as the Hop
        /// card mapper.
        /// </summary>
        public static BasicSkillsQuizForm MapBasicSkillsQuizForm(this BasicSkillsQuizFormEntity form)
        {
            return form != null
                ? new BasicSkillsQuizForm
                {
                    FullName = form.User?.FullName, ClientId = form.ClientId, ClientName = form.Client?.FullName, Supervisor = form.User?.Parent?.FullName, Creator = form.User?.FullName, DateClosed = form.DateClosed, DateCreated = form.DateCreated, FormType = form.FormType, Id = form.Id, UserId = form.UserId, FormState = form.FormState, CancelFormState = form.CancelFormState
                }
                : null;
        }

        /// <summary>
        /// Copies only the shared form header fields and CancelFormState, the same set as the Hop
        /// card and quiz mappers.
        /// </summary>
        public static ExitInterviewForm MapExitInterviewForm(this ExitInterviewFormEntity form)
        {
            return form != null
                ? new ExitInterviewForm
                {
                    FullName = form.User?.FullName, ClientId = form.ClientId, ClientName = form.Client?.FullName, Supervisor = form.User?.Parent?.FullName, Creator = form.User?.FullName, DateClosed = form.DateClosed, DateCreated = form.DateCreated, FormType = form.FormType, Id = form.Id, UserId = form.UserId, FormState = form.FormState, CancelFormState = form.CancelFormState
                }
                : null;
        }
        #endregion

        #region Goals
        /// <summary>
        /// Cycle-guarded goal mapper. The shared set stops a goal from being mapped twice in one
        /// graph. mapUser set to false leaves User null, which cuts the goal → user link
        /// completely.
        /// </summary>
        public static Goal MapGoal(this GoalEntity goal, HashSet<object> hashSet = null, bool mapUser = true)
        {
            // Unlike MapProgressNote, the goal is recorded even on the top-level call. A path that
            // leads back to this same goal then returns null.
            if (hashSet == null)
                hashSet = new HashSet<object>();
            // The check runs before the null test, so a null goal is recorded once in the set;
            // null still comes back either way.
            if (!hashSet.Contains(goal))
                hashSet.Add(goal);
            else
                return null;

            // Steps are mapped with MapGoalStep and no set, because a step holds only GoalId and
            // can't lead back into the graph. A null Steps list stays null.
            return goal != null
                ? new Goal
                {
                    Id = goal.Id, Outcome = goal.Outcome, UserId = goal.UserId, Value = goal.Value, Steps = goal.Steps?.Select(p => MapGoalStep(p)).ToList(),
                    User = mapUser ? MapUser(goal.User, hashSet) : null, SupportNeeded = goal.SupportNeeded, DateCompleted = goal.DateCompleted, DateCreated = goal.DateCreated, ProgressComment = goal.ProgressComment, Capabilities = goal.Capabilities,
                    ByWhen = goal.ByWhen, DateStarted = goal.DateStarted, CompleteByDate = goal.CompleteByDate, DraftStatus = goal.DraftStatus, Status = goal.Status, ReviewComment = goal.ReviewComment, WhatPreventedYou = goal.WhatPreventedYou,
                    Percentage = goal.Percentage
                }
                : null;
        }

        /// <summary>
        /// Entity-direction goal mapper. It copies the fields and converts Steps, but never sets
        /// User. No visited set is needed because nothing here recurses back.
        /// </summary>
        public static GoalEntity MapGoal(this Goal goal)
        {
            return goal != null
                ? new GoalEntity
                {
                    Id = goal.Id, Outcome = goal.Outcome, UserId = goal.UserId, Value = goal.Value, Steps = goal.Steps?.Select(p => MapGoalStep(p)).ToList(), Status = goal.Status, SupportNeeded = goal.SupportNeeded, DateCompleted = goal.DateCompleted, DateCreated = goal.DateCreated, ProgressComment = goal.ProgressComment, ByWhen = goal.ByWhen,DateStarted = goal.DateStarted, CompleteByDate = goal.CompleteByDate, Capabilities = goal.Capabilities, DraftStatus = goal.DraftStatus, WhatPreventedYou = goal.WhatPreventedYou, ReviewComment = goal.ReviewComment,
                    Percentage = goal.Percentage
                }
                : null;
        }

        /// <summary>
        /// Flat copy, including StepOrder, so step ordering passes through unchanged. No
        /// renumbering takes place.
        /// </summary>
        public static GoalStepEntity MapGoalStep(this GoalStep goalStep)
        {
            return goalStep != null
                ? new GoalStepEntity
                {
                    Status = goalStep.Status, GoalId = goalStep.GoalId, Id = goalStep.Id, Step = goalStep.Step, StepOrder = goalStep.StepOrder
                }
                : null;
        }

        /// <summary>
        /// Reverse flat copy of a goal step with the same five fields.
        /// </summary>
        public static GoalStep MapGoalStep(this GoalStepEntity goalStep)
        {
            return goalStep != null
                ? new GoalStep
                {
                    Status = goalStep.Status, GoalId = goalStep.GoalId, Id = goalStep.Id, Step = goalStep.Step, StepOrder = goalStep.StepOrder
                }
                : null;
        }
        #endregion

        #region Support Plan
        /// <summary>
        /// Not an extension method, so it is called as Mapper.MapActionPlan(x). The nested
        /// SafetyPlan is converted through MapSafetyPlan, and a null plan stays null.
        /// </summary>
        public static ActionPlan MapActionPlan(ActionPlanEntity actionPlan)
        {
            return actionPlan != null
                ? new ActionPlan
                {
                    DateCreated = actionPlan.DateCreated, DateModified = actionPlan.DateModified, LevelOfRisk = actionPlan.LevelOfRisk, UserId = actionPlan.UserId, Id = actionPlan.Id, SafetyPlan = MapSafetyPlan(actionPlan.SafetyPlan)
                }
                : null;
        }

        /// <summary>
        /// Overload for the SIL plan entity: copies the risk answers, the plan text and the
        /// coordination and support hours, then maps the nested SafetyPlan.
        /// </summary>
        public static SILActionPlan MapActionPlan(SILActionPlanEntity actionPlan)
        {
            return actionPlan != null
                ? new SILActionPlan
                {
                    DateCreated = actionPlan.DateCreated, DateModified = actionPlan.DateModified, HowCanIKeepSafe = actionPlan.HowCanIKeepSafe, HowCanItBeManaged = actionPlan.HowCanItBeManaged, Id = actionPlan.Id, LevelOfRisk = actionPlan.LevelOfRisk, UserId = actionPlan.UserId, WhatCanPutMySafetyAtRisk = actionPlan.WhatCanPutMySafetyAtRisk, WhatNeedsToChange = actionPlan.WhatNeedsToChange, WhatWorksWell = actionPlan.WhatWorksWell, WhoAmI = actionPlan.WhoAmI, HopesAndAmbitions = actionPlan.HopesAndAmbitions, CoordinationHours = actionPlan.CoordinationHours, SupportHours = actionPlan.SupportHours, SafetyPlan = MapSafetyPlan(actionPlan.SafetyPlan)
                }
                : null;
        }

        /// <summary>
        /// Copies the flat fields only. SafetyPlan is not mapped in this direction.
        /// </summary>
        public static SILActionPlanEntity MapActionPlan(SILActionPlan actionPlan)
        {
            return actionPlan != null
                ? new SILActionPlanEntity
                {
                    DateCreated = actionPlan.DateCreated, DateModified = actionPlan.DateModified, HowCanIKeepSafe = actionPlan.HowCanIKeepSafe, HowCanItBeManaged = actionPlan.HowCanItBeManaged, Id = actionPlan.Id, LevelOfRisk = actionPlan.LevelOfRisk, HopesAndAmbitions = actionPlan.HopesAndAmbitions, UserId = actionPlan.UserId, WhatCanPutMySafetyAtRisk = actionPlan.WhatCanPutMySafetyAtRisk, WhatNeedsToChange = actionPlan.WhatNeedsToChange, WhatWorksWell = actionPlan.WhatWorksWell, WhoAmI = actionPlan.WhoAmI, CoordinationHours = actionPlan.CoordinationHours, SupportHours = actionPlan.SupportHours
                }
                : null;
        }

        /// <summary>
        /// Copies the ten safety-plan answers and ActionPlanId, so the item keeps a link to its
        /// parent plan.
        /// </summary>
        public static SafetyPlan MapSafetyPlan(SafetyPlanEntity safetyPlan)
        {
            return safetyPlan != null
                ? new SafetyPlan
                {
                    EarlyWarningSigns = safetyPlan.EarlyWarningSigns, HowCanIHelpMyself = safetyPlan.HowCanIHelpMyself, HowCanMySupportHelpMe = safetyPlan.HowCanMySupportHelpMe, ActionPlanId = safetyPlan.ActionPlanId, WhatImpactsMySafety = safetyPlan.WhatImpactsMySafety, WhatShouldMySupportNotDo = safetyPlan.WhatShouldMySupportNotDo, WhatStressesMeTheMost = safetyPlan.WhatStressesMeTheMost, IdentifySituationsAndBehaviours = safetyPlan.IdentifySituationsAndBehaviours, RelevantHistoricalInformation = safetyPlan.RelevantHistoricalInformation, InCaseOfEmergency = safetyPlan.InCaseOfEmergency
                }
                : null;
        }

        /// <summary>
        /// Reverse of the safety-plan mapper, with the same eleven fields and ActionPlanId kept.
        /// </summary>
        public static SafetyPlanEntity MapSafetyPlan(SafetyPlan safetyPlan)
        {
            return safetyPlan != null
                ? new SafetyPlanEntity
                {
                    EarlyWarningSigns = safetyPlan.EarlyWarningSigns, HowCanIHelpMyself = safetyPlan.HowCanIHelpMyself, HowCanMySupportHelpMe = safetyPlan.HowCanMySupportHelpMe, ActionPlanId = safetyPlan.ActionPlanId, WhatImpactsMySafety = safetyPlan.WhatImpactsMySafety, WhatShouldMySupportNotDo = safetyPlan.WhatShouldMySupportNotDo, WhatStressesMeTheMost = safetyPlan.WhatStressesMeTheMost, IdentifySituationsAndBehaviours = safetyPlan.IdentifySituationsAndBehaviours, RelevantHistoricalInformation = safetyPlan.RelevantHistoricalInformation, InCaseOfEmergency = safetyPlan.InCaseOfEmergency
                }
                : null;
        }
        #endregion

        #region Version
        /// <summary>
        /// VersionType is copied both when saving and when loading.
        /// </summary>
        public static Items.Version MapVersion(VersionEntity version)
        {
            // Items.Version is written out in full because `using System;` also brings
            // System.Version into scope, and the bare name would be ambiguous. Changes are
            // converted one by one, and a null list stays null.
            return version != null
                ? new Items.Version
                {
                    Build = version.Build, Id = version.Id, Published = version.Published, DatePublished = version.DatePublished, Major = version.Major, Minor = version.Minor, Revision = version.Revision, Name = version.Name, VersionType = version.VersionType, Changes = version.Changes?.Select(p => MapVersionChange(p)).ToList()
                }
                : null;
        }

        /// <summary>
        /// Header fields only: Changes is not converted, so change entries must be mapped one at a
        /// time through MapVersionChange.
        /// </summary>
        public static VersionEntity MapVersion(Items.Version version)
        {
            return version != null
                ? new VersionEntity
                {
                    Build = version.Build, Id = version.Id, Published = version.Published, DatePublished = version.DatePublished, Major = version.Major, Minor = version.Minor, Revision = version.Revision, Name = version.Name, VersionType = version.VersionType
                }
                : null;
        }

        /// <summary>
        /// Copies the change text with its Id and VersionId, which ties the entity to its parent
        /// version.
        /// </summary>
        public static VersionChangeEntity MapVersionChange(VersionChange versionChange)
        {
            return versionChange != null
                ? new VersionChangeEntity
                {
                    Change = versionChange.Change, Id = versionChange.Id, VersionId = versionChange.VersionId
                }
                : null;
        }

        /// <summary>
        /// Reverse of the change mapper, with the same three fields.
        /// </summary>
        public static VersionChange MapVersionChange(VersionChangeEntity versionChange)
        {
            return versionChange != null
                ? new VersionChange
                {
                    Change = versionChange.Change, Id = versionChange.Id, VersionId = versionChange.VersionId
                }
                : null;
        }
        #endregion

        #region Funders
        /// <summary>
        /// Copies Id and Name only.
        /// </summary>
        public static FunderEntity MapFunder(Funder funder)
        {
            return funder != null
                ? new FunderEntity
                {
                    Id = funder.Id, Name = funder.Name
                }
                : null;
        }

        /// <summary>
        /// Copies Id and Name only.
        /// </summary>
        public static Funder MapFunder(FunderEntity funder)
        {
            return funder != null
                ? new Funder
                {
                    Id = funder.Id, Name = funder.Name
                }
                : null;
        }
        #endregion

        #region Service Document
        /// <summary>
        /// Three switches control the walk: mapClaims leaves Claims null when false; hashSet is
        /// shared with MapClaim to stop cycles; ignore turns off the visited check.
        /// </summary>
        public static ServiceDocument MapServiceDocument(this ServiceDocumentEntity serviceDocument, bool mapClaims = true, HashSet<object> hashSet = null, bool ignore = false)
        {
            // With ignore true, no set is created and nothing is recorded. hashSet is handed to
            // MapClaim as given, which may be null.
            if (!ignore)
            {
                // A null set at the top level is replaced by a new one, so claims mapped below
                // share it with this document.
                if (hashSet == null)
                    hashSet = new HashSet<object>();
                // A document already in the set returns null, which ends the document → claim →
                // document cycle.
                if (!hashSet.Contains(serviceDocument))
                    hashSet.Add(serviceDocument);
                else
                    return null;
            }

            // Claims is read without ?., so it must be non-null whenever mapClaims is true. The
            // mapped claims are wrapped in a BindingList for list-change notification. Attached
            // documents use MapServiceDocumentDocument, where a null list stays null.
            return serviceDocument != null
                ? new ServiceDocument
                {
                    AnnualAllocation = serviceDocument.AnnualAllocation, CoordinationHours = serviceDocument.CoordinationHours, DocumentType = serviceDocument.DocumentType, EndDate = serviceDocument.EndDate, Id = serviceDocument.Id, Notes = serviceDocument.Notes, PlanSubmittedDate = serviceDocument.PlanSubmittedDate, ReceiveDate = serviceDocument.ReceiveDate, ServiceLineId = serviceDocument.ServiceLineId, StartDate = serviceDocument.StartDate, WeeklyHours = serviceDocument.WeeklyHours, Claims = mapClaims ? new System.ComponentModel.BindingList<ServiceClaim>(serviceDocument.Claims.Select(p => MapClaim(p, hashSet, ignore)).ToList()) : null, Documents = serviceDocument.Documents?.Select(p => MapServiceDocumentDocument(p)).ToList(), EffectiveDate = serviceDocument.EffectiveDate, ProcessedDate = serviceDocument.ProcessedDate, ExitLetterSent = serviceDocument.ExitLetterSent, OutcomesAchieved = serviceDocument.OutcomesAchieved, Reasons = serviceDocument.Reasons
                }
                : null;
        }
        #endregion
    }
}
