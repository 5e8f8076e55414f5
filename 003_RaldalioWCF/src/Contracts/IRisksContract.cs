/*
 * Declares the WCF operations for a user's MyLife record and its eight life domains, each with its
 * own item type. The only read keyed by user is GetMyLifeByUserId, and every domain read takes a
 * myLifeId. A client holding just a user id therefore calls it first and uses the returned
 * record's id. Writes go through a void Update per domain, an int-returning Update per domain
 * item, and Updates for DomainSupportNeeds and DomainRisk, all carrying an auditUserId.
 */
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Raldalio.WCF.Contracts
{
    /// <summary>
    /// SessionMode.Allowed means the operations work over both session and sessionless bindings.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IRisksContract
    {
        /// <summary>
        /// Domain-level updates return void, so the caller gets nothing back and must re-read by
        /// myLifeId to see the stored state.
        /// </summary>
        [OperationContract]
        void UpdatePhysicalHealthDomain(PhysicalHealthDomain item, int auditUserId);

        [OperationContract]
        void UpdateLivingSituationDomain(LivingSituationDomain item, int auditUserId);

        [OperationContract]
        void UpdateEmploymentDomain(EmploymentDomain item, int auditUserId);

        [OperationContract]
        void UpdateEmotionalBehaviourWellbeingDomain(EmotionalBehaviourWellbeingDomain item, int auditUserId);

        [OperationContract]
        void UpdateDailyLivingDomain(DailyLivingDomain item, int auditUserId);

        [OperationContract]
        void UpdateCulturalRelationshipsDomain(CulturalRelationshipsDomain item, int auditUserId);

        [OperationContract]
        void UpdateCommunitySocialDomain(CommunitySocialDomain item, int auditUserId);

        [OperationContract]
        void UpdateChoiceControlDomain(ChoiceControlDomain item, int auditUserId);

        [OperationContract]
        void UpdateMyLife(MyLife item, int auditUserId);

        /// <summary>
        /// Unlike the domain updates above, the support-need, risk and domain-item updates return
        /// an int.
        /// </summary>
        [OperationContract]
        int UpdateDomainSupportNeeds(DomainSupportNeeds item, int auditUserId);

        [OperationContract]
        int UpdateDomainRisk(DomainRisk item, int auditUserId);

        [OperationContract]
        int UpdateChoiceControlDomainItem(ChoiceControlDomainItem item, int auditUserId);

        [OperationContract]
        int UpdateCommunitySocialDomainItem(CommunitySocialDomainItem item, int auditUserId);

        [OperationContract]
        int UpdateCulturalRelationshipsDomainItem(CulturalRelationshipsDomainItem item, int auditUserId);

        [OperationContract]
        int UpdateDailyLivingDomainItem(DailyLivingDomainItem item, int auditUserId);

        /// <summary>
        /// The operation name, not the parameter type, forms the WCF action, so renaming this
        /// method changes the message clients must send.
        /// </summary>
        [OperationContract]
        int UpdateEmotionalBehaviourItem(EmotionalBehaviourWellbeingDomainItem item, int auditUserId);

        [OperationContract]
        int UpdateEmploymentDomainItem(EmploymentDomainItem item, int auditUserId);

        [OperationContract]
        int UpdateLivingSituationDomainItem(LivingSituationDomainItem item, int auditUserId);

        [OperationContract]
        int UpdatePhysicalHealthDomainItem(PhysicalHealthDomainItem item, int auditUserId);

        /// <summary>
        /// Its result supplies the myLifeId that every domain read below requires.
        /// </summary>
        [OperationContract]
        MyLife GetMyLifeByUserId(int userid);

        [OperationContract]
        ChoiceControlDomain GetChoiceControlDomain(int myLifeId);

        [OperationContract]
        CommunitySocialDomain GetCommunitySocialDomain(int myLifeId);

        [OperationContract]
        CulturalRelationshipsDomain GetCulturalRelationshipsDomain(int myLifeId);

        [OperationContract]
        DailyLivingDomain GetDailyLivingDomain(int myLifeId);

        [OperationContract]
        EmotionalBehaviourWellbeingDomain GetEmotionalBehaviourWellbeingDomain(int myLifeId);

        [OperationContract]
        EmploymentDomain GetEmploymentDomain(int myLifeId);

        [OperationContract]
        LivingSituationDomain GetLivingSituationDomain(int myLifeId);

        [OperationContract]
        PhysicalHealthDomain GetPhysicalHealthDomain(int myLifeId);
    }
}
