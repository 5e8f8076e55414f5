/*
 * Declares the WCF operations for hazard assessment questions, per-user assessments and their
 * answers: Get calls are keyed by userId or return everything, and Update calls also carry an
 * auditUserId.
 */
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Raldalio.WCF.Contracts
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IHazardAssessmentContract
    {
        [OperationContract]
        int UpdateHazardAssessmentQuestion(HazardAssessmentQuestion question, int auditUserId);

        [OperationContract]
        List<HazardAssessmentQuestion> GetHazardAssessmentQuestions();

        [OperationContract]
        List<HazardAssessment> GetAllHazardAssessments();

        [OperationContract]
        List<HazardAssessment> GetHazardAssessments(int userId);

        /// <summary>
        /// Unlike the question and answer updates, this update returns nothing, so the client gets
        /// no value back from the call.
        /// </summary>
        [OperationContract]
        void UpdateHazardAssessment(HazardAssessment assessment, int auditUserId);

        [OperationContract]
        List<HazardAssessmentAnswer> GetHazardAssessmentAnswers(int userId);

        [OperationContract]
        int UpdateHazardAssessmentAnswer(HazardAssessmentAnswer answer, int auditUserId);

        [OperationContract]
        HazardAssessment GetHazardAssessment(int userId);
    }
}
