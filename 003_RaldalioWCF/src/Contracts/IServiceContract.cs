/*
 * Declares the WCF operations for service lines, their documents, claims, payroll codes, service
 * types and limits. Reads return entities keyed by user or record id, and several take bool flags
 * that choose whether documents, funding or claims are loaded with each line. Writes carry an
 * auditUserId. The two delete operations declare a typed fault, so a failed delete can reach the
 * client as a catchable FailedDeleteException detail.
 */
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Raldalio.WCF.Contracts
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IServiceContract
    {
        [OperationContract]
        List<ServiceLine> GetRosterServiceLines(int userId);

        [OperationContract]
        List<ServiceClaim> GetServiceClaimsByUser(int userId);

        [OperationContract]
        int UpdateServiceLine(ServiceLine serviceLinet, int auditUserId);

        [OperationContract]
        List<ServiceType> GetServiceTypes();

        /// <summary>
        /// The count operations return plain ints; GetProcessingExits takes no user, while the plan
        /// and service counts are scoped by userId.
        /// </summary>
        [OperationContract]
        int GetProcessingExits();

        [OperationContract]
        int GetExpiringPlans(int userId);

        [OperationContract]
        int GetNoPlans(int userId);

        [OperationContract]
        int GetExpiredServices(int userId);

        /// <summary>
        /// The default values on getDocuments and getFunding apply only to in-process callers; WCF
        /// metadata drops them, so generated proxies must pass all three arguments.
        /// </summary>
        [OperationContract]
        List<ServiceLine> GetServiceLines(int id, bool getDocuments = true, bool getFunding = false);

        [OperationContract]
        List<ServiceLine> GetServiceLinesWithDocuments(int id, bool getDocuments = true, bool getClaims = true);

        /// <summary>
        /// includeTerminated has no default, so every caller has to choose whether terminated lines
        /// are included.
        /// </summary>
        [OperationContract]
        List<ServiceLine> GetAllServiceLines(bool includeTerminated, bool getDocuments = false, bool getFunding = false);

        [OperationContract]
        int UpdateServiceDocument(ServiceDocument serviceDocument, int auditUserId);

        /// <summary>
        /// Declaring the fault puts FailedDeleteException into the metadata, so clients can catch
        /// FaultException&lt;FailedDeleteException&gt; and read its detail.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(FailedDeleteException))]
        void DeleteServiceDocument(int id, int auditUserId);

        [OperationContract]
        [FaultContract(typeof(FailedDeleteException))]
        void DeleteServiceLine(int id, int auditUserId);

        [OperationContract]
        int UpdatePayrollCode(PayrollCode payrollCode, int auditUserId);

        [OperationContract]
        List<PayrollCode> GetPayrollCodes();

        [OperationContract]
        int UpdateServiceType(ServiceType serviceType, int auditUserId);

        [OperationContract]
        int UpdateServiceLimit(Limit limit, int auditUserId);

        /// <summary>
        /// IFundingContract declares the same signature, so a class implementing both contracts
        /// satisfies both with one method.
        /// </summary>
        [OperationContract]
        List<ServiceClaim> GetAllServiceClaims();

        [OperationContract]
        List<ServiceClaim> GetAllServiceClaimsByDate(DateTime min, DateTime max);

        [OperationContract]
        ServiceClaim GetServiceClaim(int id);

        [OperationContract]
        List<ServiceClaim> GetPendingClaims();

        [OperationContract]
        List<Limit> GetServiceLimits();

        [OperationContract]
        ServiceLine GetServiceLine(int id);
    }
}
