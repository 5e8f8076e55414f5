/*
 * Base data contract for stored file metadata, shared by the document subtypes. The KnownType list
 * lets DataContractSerializer write and read a subtype wherever a Document is declared. A new
 * subtype left off the list causes a serialization error when sent in that position.
 */
using Raldalio.Shared.Enums.General;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [System.Serializable]
    [DataContract(IsReference=true)]
    [KnownType(typeof(UserDocument))]
    [KnownType(typeof(HazardDocument))]
    [KnownType(typeof(ClientReviewDocument))]
    [KnownType(typeof(ServiceDocumentDocument))]
    [KnownType(typeof(ServiceClaimDocument))]
    [KnownType(typeof(EmployeeAccidentDocument))]
    [KnownType(typeof(PoliciesDocument))]
    [KnownType(typeof(ExpenseDocument))]
    [KnownType(typeof(StaffReviewDocument))]
    public class Document
    {
        [DataMember] public int Id { get; set; }

        [DataMember] public string FileName { get; set; }

        [DataMember] public string FilePath { get; set; }

        /// <summary>
        /// FileType and FileCategory are nullable, so a document may lack either one.
        /// </summary>
        [DataMember] public FileType? FileType { get; set; }

        [DataMember] public FileCategory? FileCategory { get; set; }

        [DataMember] public DateTime Date { get; set; }
    }
}
