/*
 * Abstract base for stored files, with name, path, type, category and date. The KnownType list
 * lets a DataContractSerializer read and write each listed subclass wherever a DocumentEntity is
 * expected. Only the DataMember properties are serialized.
 */
using Raldalio.Shared.Enums.General;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    [DataContract]
    [KnownType(typeof(UserDocumentEntity))]
    [KnownType(typeof(StaffReviewDocumentEntity))]
    [KnownType(typeof(ClientReviewDocumentEntity))]
    [KnownType(typeof(EmployeeAccidentDocumentEntity))]
    [KnownType(typeof(HazardDocumentEntity))]
    [KnownType(typeof(Items.ExpenseDocumentEntity))]
    public abstract class DocumentEntity
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string FilePath { get; set; }

        [DataMember]
        public FileType? FileType { get; set; }

        [DataMember]
        public FileCategory? FileCategory { get; set; }

        [DataMember]
        public DateTime Date { get; set; }
    }
}
