/*
 * Form entities built on the common Forms base class, which holds the creator, the client, the
 * workflow state, cancellation data and linked appointments. Each subclass adds the fields of one
 * form kind. The KnownType list on the base lets DataContractSerializer carry a listed subclass
 * wherever the declared type is Forms. Several subclasses override ToString to build a one-line
 * label from their own fields and inherited ones.
 */
using Raldalio.Shared.Enums.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using DelegateDecompiler;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Accident form. Its string fields default to string.Empty, so they are never null on a form
    /// constructed in code.
    /// </summary>
    public class EmployeeAccidentForm : Forms
    {
        public DateTime DateOfAccident { get; set; }
        public DateTime DateReported { get; set; }
        /// <summary>
        /// The times of the accident and of the report are held as full DateTime values, separate
        /// from the matching date fields, so readers must combine them themselves.
        /// </summary>
        public DateTime TimeOfAccident { get; set; }
        public DateTime TimeReported { get; set; }
        public string LocationOfAccident { get; set; } = string.Empty;
        public string SupervisorsEmail { get; set; } = string.Empty;
        public string DescriptionOfAccident { get; set; } = string.Empty;
        public DateTime DateCeasedWork { get; set; }
        public float TimeLostToDate { get; set; }
        public float TimeLostAnticipatedOverall { get; set; }
        public bool WasMedicalTreatmentRequired { get; set; }
        public string EmployeesEmail { get; set; } = string.Empty;
        public string AddressOfAccident { get; set; } = string.Empty;
        /// <summary>
        /// LocationOfInjury, NatureOfInjury, WhatCausedTheAccident and ActionTaken are enums, while
        /// free-text detail sits in the string fields beside them.
        /// </summary>
        public InjuryLocation LocationOfInjury { get; set; }
        public NatureofInjury NatureOfInjury { get; set; }
        public string NatureOfInjuryComments { get; set; } = string.Empty;
        public string DescriptionOfInjury { get; set; } = string.Empty;
        public string EmployeeValidation { get; set; } = string.Empty;
        public CauseOfAccident WhatCausedTheAccident { get; set; }
        public FollowingActionTaken ActionTaken { get; set; }
        public string WhoSawTheAccidentHappen { get; set; } = string.Empty;
        public string HowDidTheAccidentHappen { get; set; } = string.Empty;
        public string HowToPreventRecurrence { get; set; } = string.Empty;
        public bool WasACCWorkRelatedInjury { get; set; }
    }

    /// <summary>
    /// KnownType lets the serializer accept these subclasses when a member or parameter is declared
    /// as Forms. A subclass left off this list fails to serialize or deserialize through a
    /// Forms-typed member.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(IncidentForm))]
    [KnownType(typeof(LeaveForm))]
    [KnownType(typeof(ClientReviewForm))]
    [KnownType(typeof(HazardReportForm))]
    [KnownType(typeof(EmployeeAccidentForm))]
    [KnownType(typeof(SupportWorkerNominationForm))]
    [KnownType(typeof(ChangeOfDetailsForm))]
    [KnownType(typeof(InductionInfoForm))]
    [KnownType(typeof(HopCardRequestForm))]
    [KnownType(typeof(BasicSkillsQuizForm))]
    [KnownType(typeof(ExitInterviewForm))]
    public class Forms
    {
        /// <summary>
        /// Starts Appointments as an empty list. Deserialization skips this constructor, so a
        /// deserialized form gets Appointments only from the payload.
        /// </summary>
        public Forms()
        {
            this.Appointments = new List<Appointment>();
        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int UserId { get; set;}
        [DataMember]
        public string FullName { get; set; }
        /// <summary>
        /// ClientId is nullable, so a form that concerns no client stores null instead of 0.
        /// </summary>
        [DataMember]
        public int? ClientId { get; set; }
        [DataMember]
        public string ClientName { get; set; }
        [DataMember]
        public string Supervisor { get; set; }
        [DataMember]
        public string Creator { get; set; }
        [DataMember]
        public FormType FormType { get; set; }
        [DataMember]
        public DateTime DateCreated { get; set; }
        /// <summary>
        /// DateClosed is non-nullable, so an open form holds DateTime.MinValue here.
        /// </summary>
        [DataMember]
        public DateTime DateClosed { get; set; }
        [DataMember]
        public FormState FormState { get; set; }
        /// <summary>
        /// Cancellation has its own state and a CancelForm object, kept apart from the FormState
        /// workflow value.
        /// </summary>
        [DataMember]
        public CancelFormState CancelFormState { get; set; }
        [DataMember]
        public CancelForm CancelForm { get; set; }
        [DataMember]
        public List<Appointment> Appointments { get; set; }
    }

    /// <summary>
    /// Hazard report. It is both Serializable and a data contract, and its string fields default to
    /// string.Empty.
    /// </summary>
    [Serializable]
    [DataContract]
    public class HazardReportForm : Forms
    {
        [DataMember]
        public DateTime DateIdentified { get; set; }
        [DataMember]
        public bool HazardinClientsHome { get; set;}
        [DataMember]
        public HazardType TypeOfHazard { get; set; }
        [DataMember]
        public bool SubmittedElectronically { get; set; }
        [DataMember]
        public string ClientServiceCoordinatorsEmail { get; set; } = string.Empty;
        [DataMember]
        public string EmployeesEmail { get; set; } = string.Empty;
        [DataMember]
        public string HazardNotes { get; set; } = string.Empty;
        [DataMember]
        public string ServiceManagerComments { get; set; } = string.Empty;
        [DataMember]
        public string ServiceManagerName { get; set; } = string.Empty;
        [DataMember]
        public DateTime DateActioned { get; set; }
        /// <summary>
        /// Declared as ICollection, so any collection type can be assigned. The constructor
        /// supplies a List.
        /// </summary>
        [DataMember]
        public ICollection<HazardDocument> Documents { get; set; }

        /// <summary>
        /// base() runs first and already creates Appointments. This line then replaces that list
        /// with another empty one before Documents is created.
        /// </summary>
        public HazardReportForm() : base()
        {
            this.Appointments = new List<Appointment>();
            this.Documents = new List<HazardDocument>();
        }
    }

    /// <summary>
    /// Incident form. IncidentFormState tracks its own progress alongside the inherited FormState.
    /// </summary>
    [DataContract]
    public class IncidentForm : Forms
    {
        [DataMember]
        public DateTime Date { get; set; }
        [DataMember]
        public DateTime Start { get; set; }
        [DataMember]
        public DateTime End { get; set; }
        [DataMember]
        public DateTime DateSentToServiceManager { get; set; }
        [DataMember]
        public string OtherPeopleInvolved { get; set; }
        [DataMember]
        public TypeOfIncident TypeOfIncident { get; set; }
        [DataMember]
        public NatureOfIncident NatureOfIncident { get; set; }
        [DataMember]
        public IncidentFormState IncidentFormState { get; set; }
        [DataMember]
        public string EventsBeforeTheIncident { get; set; }
        [DataMember]
        public string DescribeTheIncident { get; set; }
        [DataMember]
        public string ActionsTaken { get; set; }
        [DataMember]
        public bool FurtherActionRequired { get; set; }
        [DataMember]
        public string FurtherActionComments { get; set; }
        [DataMember]
        public string ServiceCoordinatorComments { get; set; }
        [DataMember]
        public string RelevantPlan { get; set; }
        [DataMember]
        public bool GuidelinesFollowed { get; set; }
        [DataMember]
        public bool FamilyContacted { get; set; }
        [DataMember]
        public DateTime DateOfDebrief { get; set; }
        [DataMember]
        public DateTime DateFamilyContacted { get; set; }
        [DataMember]
        public string FamilyMemberContacted { get; set; }
        [DataMember]
        public string FamilyComments { get; set; }
        [DataMember]
        public string ServiceManagerComments { get; set; }
        /// <summary>
        /// GeneralManagerId is a non-nullable int, so it reads 0 when no manager has been set. The
        /// name is stored separately and is not looked up from the Id.
        /// </summary>
        [DataMember]
        public int GeneralManagerId { get; set; }
        [DataMember]
        public string GeneralManagerName { get; set; }
    }

    /// <summary>
    /// Client review form. GoalId and the Goal text are stored side by side, with nothing tying one
    /// to the other.
    /// </summary>
    [DataContract]
    public class ClientReviewForm : Forms
    {
        [DataMember]
        public int GoalId { get; set; }
        [DataMember]
        public string Goal { get; set; }
        [DataMember]
        public string StepsToward { get; set; }
        [DataMember]
        public string HowSuccessful { get; set; }
        [DataMember]
        public string WhatPreventedYou { get; set; }
        [DataMember]
        public string DevelopSolutions { get; set; }
        [DataMember]
        public string AdditionalComments { get; set; }
        [DataMember]
        public string CoordinatorComments { get; set; }
    }

    [DataContract]
    public class LeaveForm : Forms
    {
        /// <summary>
        /// LeaveType holds the enum value and LeaveTypeId a separate int. The code does not keep
        /// the two in sync.
        /// </summary>
        [DataMember]
        public AppointmentType LeaveType { get; set; }
        [DataMember]
        public int LeaveTypeId { get; set; }
        [DataMember]
        public LeaveFormState LeaveFormState { get; set; }
        [DataMember]
        public string RelationshipToDeceased { get; set; }
        [DataMember]
        public DateTime StartDate { get; set; }
        [DataMember]
        public DateTime EndDate { get; set; }
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public string ManagerNote { get; set; }

        /// <summary>
        /// Joins the leave type, start date and end date with " - ". LeaveType.ToString() gives the
        /// enum member's name, or its number if the value is undefined.
        /// </summary>
        public override string ToString()
        {
            return this.LeaveType.ToString() + " - " + 
                StartDate.ToString("dd MMM T") + " - " + 
                EndDate.ToString("dd MMM T");
        }
    }

    [DataContract]
    public class SupportWorkerNominationForm : Forms
    {
        [DataMember]
        public string YourName { get; set; }
        [DataMember]
        public string SupportWorkerName { get; set; }
        [DataMember]
        public string ReasonForNomination { get; set; }
        [DataMember]
        public DateTime DateOfNomination { get; set; }

        /// <summary>
        /// Builds a label from the nominated worker's name and the nomination date as a two-digit
        /// day, abbreviated month and four-digit year. The month name follows the current culture.
        /// </summary>
        public override string ToString()
        {
            return $"Support Worker Nomination - {this.SupportWorkerName} - {this.DateOfNomination:dd MMM yyyy}";
        }
    }

    [DataContract]
    public class ChangeOfDetailsForm : Forms
    {
        [DataMember]
        public string PhoneNumber { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string WhatHasChanged { get; set; }

        /// <summary>
        /// Uses the inherited FullName and DateCreated, so the label reflects whoever filled in the
        /// base form fields.
        /// </summary>
        public override string ToString()
        {
            return $"Change of Details - {this.FullName} - {this.DateCreated:dd MMM yyyy}";
        }
    }

    [DataContract]
    public class InductionInfoForm : Forms
    {
        [DataMember]
        public string EmployeeName { get; set; }
        [DataMember]
        public string EmployeeCode { get; set; }
        [DataMember]
        public DateTime DateCompleted { get; set; }
        [DataMember]
        public bool HasReadInformation { get; set; }

        /// <summary>
        /// Builds its label from EmployeeName and DateCompleted rather than the inherited FullName.
        /// </summary>
        public override string ToString()
        {
            return $"Induction Info - {this.EmployeeName} - {this.DateCompleted:dd MMM yyyy}";
        }
    }
}
