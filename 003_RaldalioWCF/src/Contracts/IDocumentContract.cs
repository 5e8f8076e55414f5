/*
 * Declares the WCF document contract for uploading, downloading, listing and deleting user,
 * service document, service claim, policies, hazard, expense, client review and photo documents.
 * It mixes synchronous operations with Task-based ones. Each async operation that shares a base
 * name with a synchronous one carries an explicit Name, which keeps the two distinct on the wire.
 * File content travels as byte arrays inside a single message, so the binding's message size
 * limits cap the largest file. Sessions are allowed but not required.
 */
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.General;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Raldalio.WCF.Contracts
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IDocumentContract
    {
        /// <summary>
        /// Generic methods cannot be WCF operations, so this method and
        /// DeleteDocument&lt;TDomain&gt; carry no OperationContract. Only code calling the
        /// interface directly can reach them.
        /// </summary>
        Task DeleteDocumentAsync<TDomain>(TDomain document)
            where TDomain : Document;
        /// <summary>
        /// This is the synchronous counterpart of DeleteDocumentAsync&lt;TDomain&gt;, and its
        /// constraint admits any Document subtype.
        /// </summary>
        void DeleteDocument<TDomain>(TDomain document)
            where TDomain : Document;
        [OperationContract(Name = "DeleteDocumentsAsync")]
        Task DeleteDocumentsAsync(List<Document> documents);
        /// <summary>
        /// The whole file is returned as one byte array in the reply.
        /// </summary>
        [OperationContract(Name = "DownloadFileAsync")]
        Task<byte[]> DownloadFileAsync(int documentId);
        [OperationContract(Name = "DownloadFromFilePathAsync")]
        Task<byte[]> DownloadFromFilePathAsync(string filePath, string fileName);
        [OperationContract(Name = "AddServiceClaimDocumentAsync")]
        Task<int> AddServiceClaimDocumentAsync(ServiceClaimDocument document, byte[] fileData, string FullName, int auditUserId);
        [OperationContract(Name = "GetServiceClaimDocumentsAsync")]
        Task<List<ServiceClaimDocument>> GetServiceClaimDocumentsAsync(int claimId);

        [OperationContract]
        void UpdateUserDocuments(List<UserDocument> documents, int auditUserId);

        /// <summary>
        /// UploadFile returns a Document, while UploadPhoto returns a PhotoId. Both take the raw
        /// bytes, a file name and the owning User.
        /// </summary>
        [OperationContract]
        Document UploadFile(byte[] fileData, string fileName, FileCategory category, User user);

        [OperationContract]
        PhotoId UploadPhoto(byte[] fileData, string fileName, User user);

        [OperationContract]
        byte[] DownloadFile(int documentId);

        [OperationContract]
        byte[] DownloadFromFilePath(string filePath, string fileName);

        /// <summary>
        /// This non-generic overload is the DeleteDocument exposed to clients, and it accepts only
        /// a UserDocument.
        /// </summary>
        [OperationContract]
        void DeleteDocument(UserDocument document);

        [OperationContract]
        void DeleteServiceDocumentDocument(ServiceDocumentDocument document);

        [OperationContract]
        void DeletePoliciesDocument(PoliciesDocument document);

        /// <summary>
        /// This shares its list parameter with DeleteDocumentsAsync, which the Name on that method
        /// keeps a separate operation.
        /// </summary>
        [OperationContract]
        void DeleteDocuments(List<Document> documents);

        [OperationContract]
        List<Document> GetDocuments(int id);

        [OperationContract]
        List<PoliciesDocument> GetPoliciesDocumentsByCategory(FileCategory fileCategory);

        [OperationContract]
        List<Document> GetAllServiceClaimDocumentsByUserId(int UserId);

        [OperationContract]
        List<Document> GetAllServiceDocumentDocumentsByUserId(int UserId);

        [OperationContract]
        List<UserDocument> GetUserDocumentsById(int userId);

        [OperationContract]
        List<ServiceClaimDocument> GetServiceClaimDocuments(int claimId);
        [OperationContract]
        List<ServiceDocumentDocument> GetServiceDocumentDocuments(int serviceDocumentId);
        [OperationContract]
        List<Document> GetDocumentsByType(int id, FileCategory fileCategory);
        [OperationContract]
        int AddUserDocument(UserDocument document, byte[] fileData, int auditUserId);
        /// <summary>
        /// The batch adds take wrapper types that pair each document with its bytes. One request
        /// can therefore carry several files, and their combined size counts against the message
        /// limit.
        /// </summary>
        [OperationContract]
        void AddServiceDocumentDocuments(List<ServiceDocumentDocumentWithBytes> documents, string FullName, int auditUserId);
        [OperationContract]
        int AddServiceClaimDocument(ServiceClaimDocument document, byte[] fileData, string FullName, int auditUserId);
        [OperationContract]
        void AddServiceClaimDocuments(List<ClaimDocumentWithBytes> documents, string FullName, int auditUserId);
        [OperationContract]
        int AddHazardDocument(HazardDocument document, byte[] fileData, int auditUserId);
        [OperationContract]
        int AddExpenseDocument(ExpenseDocument document, byte[] fileData, string fullName, int auditUserId);
        /// <summary>
        /// This takes no bytes, so file content cannot change through it. AddPoliciesDocument is
        /// the operation that sends file content.
        /// </summary>
        [OperationContract]
        int UpdatePoliciesDocument(PoliciesDocument document, int auditUserId);
        [OperationContract]
        int AddPoliciesDocument(PoliciesDocument document, byte[] fileData, int auditUserId);
        [OperationContract]
        int AddClientReviewDocument(ClientReviewDocument document, byte[] fileData, int auditUserId);
    }
}
