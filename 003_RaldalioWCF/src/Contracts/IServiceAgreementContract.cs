/*
 * Declares the WCF operations for service agreements: title and body templates that can be listed,
 * updated and deleted, agreements and signees updated with an auditUserId, and lists of agreements
 * by completed, signed and submitted state. Signature images are returned as raw bytes.
 */
using Raldalio.Entity.Items;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Raldalio.WCF.Contracts
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IServiceAgreementContract
    {
        /// <summary>
        /// The whole signature comes back as one byte array in a buffered message, so its size is
        /// capped by the client binding's maximum received message size.
        /// </summary>
        [OperationContract]
        byte[] DownloadSignature(int signatureId);

        [OperationContract]
        void DeleteBodyTemplate(int id, int auditUserId);

        [OperationContract]
        void DeleteTitleTemplate(int id, int auditUserId);

        [OperationContract]
        int UpdateTitleTemplate(ServiceAgreementTitleTemplate title, int auditUserId);

        [OperationContract]
        int UpdateBodyTemplate(ServiceAgreementBodyTemplate title, int auditUserId);

        [OperationContract]
        List<ServiceAgreementTitleTemplate> GetTitleTemplates();

        [OperationContract]
        List<ServiceAgreementBodyTemplate> GetBodyTemplates();

        [OperationContract]
        List<ServiceAgreement> GetCompletedServiceAgreements(int userId);

        [OperationContract]
        int UpdateServiceAgreement(ServiceAgreement serviceAgreement, int auditUserId);

        [OperationContract]
        int UpdateServiceAgreementSignee(ServiceAgreementSignee signee, int auditUserId);

        /// <summary>
        /// Body templates can be fetched singly by id, but title templates are only available
        /// through the full list.
        /// </summary>
        [OperationContract]
        ServiceAgreementBodyTemplate GetBodyTemplate(int id);

        [OperationContract]
        List<ServiceAgreement> GetSignedServiceAgreements();

        [OperationContract]
        List<ServiceAgreement> GetSubmittiedServiceAgreements();
    }
}
