/*
 * Records, for one role, which personal-plan actions it may take, as bool flags beside an Id and
 * the RoleEntity reference. Goals and service agreements carry workflow flags such as publish,
 * accept, generate, sign and process signed, each granted independently of the matching view flag.
 * ViewClientReviews and ViewAllClientReviews are separate flags, as are CompleteAReview and
 * UpdateClientReviews.
 */
using DelegateDecompiler;
using Raldalio.Shared;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    public class PersonalPlanPermissionsEntity
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public virtual RoleEntity Role { get; set; }

        /// <summary>
        /// Every flag starts false on construction, so a new instance grants none of these actions.
        /// </summary>
        [DataMember]
        public bool ViewClientProgress { get; set; }

        [DataMember]
        public bool ViewGoals { get; set; }

        [DataMember]
        public bool ViewServiceAgreementTemplates { get; set; }

        [DataMember]
        public bool ViewServicesAgreements { get; set; }

        [DataMember]
        public bool ViewHazardAssessmentTemplates { get; set; }

        [DataMember]
        public bool ViewClientReviews { get; set; }

        [DataMember]
        public bool ViewPersonalPlan { get; set; }

        [DataMember]
        public bool UpdateAboutMe { get; set; }

        [DataMember]
        public bool UpdateActionPlan { get; set; }

        [DataMember]
        public bool PublishGoals { get; set; }

        [DataMember]
        public bool AcceptGoals { get; set; }

        [DataMember]
        public bool ProcessSignedServiceAgreements { get; set; }

        [DataMember]
        public bool UpdateServiceAgreementTemplates { get; set; }

        [DataMember]
        public bool GenerateServiceAgreements { get; set; }

        [DataMember]
        public bool PublishServiceAgreements { get; set; }

        [DataMember]
        public bool SignServiceAgreements { get; set; }

        [DataMember]
        public bool ViewRoutines { get; set; }

        [DataMember]
        public bool UpdateRoutines { get; set; }

        [DataMember]
        public bool DeleteRoutines { get; set; }

        [DataMember]
        public bool ViewHazardAssessment { get; set; }

        [DataMember]
        public bool UpdateHazardAssessmentTemplates { get; set; }

        [DataMember]
        public bool UpdateHazardAssessment { get; set; }

        /// <summary>
        /// ViewMyLife and UpdateMyLife are separate flags, and holding UpdateMyLife does not set
        /// ViewMyLife.
        /// </summary>
        [DataMember]
        public bool ViewMyLife { get; set; }

        [DataMember]
        public bool UpdateMyLife { get; set; }

        [DataMember]
        public bool ViewAllClientReviews { get; set; }

        [DataMember]
        public bool CompleteAReview { get; set; }

        [DataMember]
        public bool UpdateClientReviews { get; set; }
    }
}
