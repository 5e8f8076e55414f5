using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Personal plan flag set of one Role; a flag left false denies the action.
    /// </summary>
    [Serializable, DataContract]
    public class PersonalPlanPermissions
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public bool AcceptGoals { get; set; }

        [DataMember]
        public bool CompleteAReview { get; set; }

        [DataMember]
        public bool GenerateServiceAgreements { get; set; }

        [DataMember]
        public bool ProcessSignedServiceAgreements { get; set; }

        [DataMember]
        public bool PublishGoals { get; set; }

        [DataMember]
        public bool PublishServiceAgreements { get; set; }

        [DataMember]
        public bool SignServiceAgreements { get; set; }

        [DataMember]
        public bool UpdateAboutMe { get; set; }

        [DataMember]
        public bool UpdateActionPlan { get; set; }

        [DataMember]
        public bool UpdateClientReviews { get; set; }

        [DataMember]
        public bool UpdateHazardAssessment { get; set; }

        [DataMember]
        public bool UpdateHazardAssessmentTemplates { get; set; }

        [DataMember]
        public bool UpdateMyLife { get; set; }

        [DataMember]
        public bool UpdateServiceAgreementTemplates { get; set; }

        [DataMember]
        public bool ViewAllClientReviews { get; set; }

        [DataMember]
        public bool ViewClientProgress { get; set; }

        [DataMember]
        public bool ViewClientReviews { get; set; }

        [DataMember]
        public bool ViewGoals { get; set; }

        [DataMember]
        public bool ViewHazardAssessment { get; set; }

        [DataMember]
        public bool ViewHazardAssessmentTemplates { get; set; }

        [DataMember]
        public bool ViewMyLife { get; set; }

        [DataMember]
        public bool ViewPersonalPlan { get; set; }

        [DataMember]
        public bool ViewServiceAgreementTemplates { get; set; }

        [DataMember]
        public bool DeleteRoutines { get; set; }

        [DataMember]
        public bool UpdateRoutines { get; set; }

        [DataMember]
        public bool ViewRoutines { get; set; }

        [DataMember]
        public bool ViewServicesAgreements { get; set; }
    }
}
