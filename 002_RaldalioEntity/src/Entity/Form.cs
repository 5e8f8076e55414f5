/*
 * Form records built on a shared abstract base. Each form belongs to a user, optionally names a
 * client, and has a type, state, created and closed dates, an optional cancel form and linked
 * appointments. Concrete forms add their own fields: incident reports split into parts, client
 * reviews linked to a goal with documents, nominations, induction sign-off and exit interviews.
 * The KnownType list on the base lets a DataContractSerializer handle each listed subclass
 * wherever a FormsEntity is expected.
 */
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    [DataContract]
    [KnownType(typeof(ClientReviewFormEntity))]
    [KnownType(typeof(IncidentFormEntity))]
    [KnownType(typeof(LeaveFormEntity))]
    [KnownType(typeof(EmployeeAccidentFormEntity))]
    [KnownType(typeof(HazardReportFormEntity))]
    [KnownType(typeof(SupportWorkerNominationFormEntity))]
    [KnownType(typeof(ChangeOfDetailsFormEntity))]
    [KnownType(typeof(InductionInfoFormEntity))]
    [KnownType(typeof(HopCardRequestFormEntity))]
    [KnownType(typeof(BasicSkillsQuizFormEntity))]
    [KnownType(typeof(ExitInterviewFormEntity))]
    public abstract class FormsEntity
    {
        public int Id { get; set; }

        public int UserId { get; set; }
        [ForeignKey("UserId")]
        public UserEntity User { get; set; }

        public int? ClientId { get; set; }
        [ForeignKey("ClientId")]
        public UserEntity Client { get; set; }

        public FormType FormType { get; set; }

        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Not nullable, so a form with no closing date written holds DateTime.MinValue.
        /// </summary>
        public DateTime DateClosed { get; set; }

        public FormState FormState { get; set; }

        public CancelFormState CancelFormState { get; set; }

        public CancelFormEntity CancelForm { get; set; }

        /// <summary>
        /// Not initialized here, so it is null on a new form until assigned or loaded.
        /// </summary>
        public ICollection<AppointmentEntity> Appointments { get; set; }
    }

    public class IncidentFormEntity : FormsEntity
    {
        /// <summary>
        /// This is separate from FormState on the base, so an incident form carries two independent
        /// state values.
        /// </summary>
        public IncidentFormState IncidentFormState { get; set; }


        /// <summary>
        /// NON-SHOW DETAILS
        /// </summary>

        public DateTime Date { get; set; }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        // Notifications
        public DateTime DateFiled { get; set; }
        public DateTime DateSentToServiceManager { get; set; }


        /// <summary>
        /// First part
        /// </summary>

        public string OtherPeopleInvolved { get; set; }

        /// <summary>
        /// TypeOfIncident and NatureOfIncident are enums and hold value zero when unset.
        /// </summary>
        public TypeOfIncident TypeOfIncident { get; set; }

        public NatureOfIncident NatureOfIncident { get; set; }

        public string EventsBeforeTheIncident { get; set; }

        public string DescribeTheIncident { get; set; }

        public string ActionsTaken { get; set; }

        public bool FurtherActionRequired { get; set; }

        public string FurtherActionComments { get; set; }


        /// <summary>
        /// Second part:
        /// </summary>

        public string ServiceCoordinatorComments { get; set; }

        public string RelevantPlan { get; set; }

        public bool GuidelinesFollowed { get; set; }


        /// <summary>
        /// Third part:
        /// </summary>

        public DateTime DateOfDebrief { get; set; }

        public bool FamilyContacted { get; set; }

        /// <summary>
        /// Non-nullable even when FamilyContacted is false, so in that case it keeps whatever
        /// default or value was written.
        /// </summary>
        public DateTime DateFamilyContacted { get; set; }

        public string FamilyMemberContacted { get; set; }

        public string FamilyComments { get; set; }

        public string ServiceManagerComments { get; set; }


        /// <summary>
        /// Fourth part:
        /// </summary>

        public int GeneralManagerId { get; set; }

        /// <summary>
        /// GeneralManagerId just above has no navigation property, so the manager's name is kept as
        /// its own text value.
        /// </summary>
        public string GeneralManagerName { get; set; }
    }

    public class ClientReviewFormEntity : FormsEntity
    {
        /// <summary>
        /// Documents starts as an empty list so attachments can be added at once.
        /// </summary>
        public ClientReviewFormEntity()
        {
            Documents = new List<ClientReviewDocumentEntity>();
        }

        /// <summary>
        /// A non-nullable key to GoalEntity, so every client review must point at a goal.
        /// </summary>
        public int GoalId { get; set; }
        
        [ForeignKey("GoalId")]
        public GoalEntity Goal { get; set; }

        public string StepsToward { get; set; }

        public string HowSuccessful { get; set; }

        public string WhatPreventedYou { get; set; }

        public string DevelopSolutions { get; set; }

        public string AdditionalComments { get; set; }

        public string CoordinatorsComments { get; set; }

        public bool CompletedWithClient { get; set; }

        public List<ClientReviewDocumentEntity> Documents { get; set; }
    }

    public class SupportWorkerNominationFormEntity : FormsEntity
    {
        public string YourName { get; set; }

        public string SupportWorkerName { get; set; }

        public string ReasonForNomination { get; set; }

        public DateTime DateOfNomination { get; set; }
    }

    public class InductionInfoFormEntity : FormsEntity
    {
        public string EmployeeName { get; set; }

        public string EmployeeCode { get; set; }

        public DateTime DateCompleted { get; set; }

        public bool HasReadInformation { get; set; }
    }

    public class ExitInterviewFormEntity : FormsEntity
    {
       
    public string FullName { get; set; }

    public string Position { get; set; }

    public string SupervisorName { get; set; }

    public DateTime? DateEmployed { get; set; } // Nullable

    /// <summary>
    /// Required, unlike DateEmployed, so it defaults to DateTime.MinValue if never set.
    /// </summary>
    public DateTime LastDayOfWork { get; set; }

    public string ReasonForLeaving { get; set; }

    /// <summary>
    /// These nullable answers keep three states: null for not answered, and true or false for the
    /// reply given.
    /// </summary>
    public bool? WouldRecommend { get; set; } // Nullable

    public bool? JobAsExpected { get; set; } // Nullable

    public bool? ReceivedTraining { get; set; } // Nullable

    public string AdditionalInformation { get; set; }
}
}
