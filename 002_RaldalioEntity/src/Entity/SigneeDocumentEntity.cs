using System;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// The signature of one service agreement signee. It is not a DocumentEntity: it shares its
    /// key with the signee (SigneeId), so each signee has exactly one signature row.
    /// </summary>
    public class SigneeDocumentEntity
    {
        public int SigneeId { get; set; }

        public virtual ServiceAgreementSigneeEntity Signee { get; set; }

        public string FileName { get; set; }

        public string FilePath { get; set; }

        public DateTime Date { get; set; }

        public byte[] DocumentBytes { get; set; }
    }
}
