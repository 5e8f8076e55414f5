/*
 * File attached to a service agreement signee, with its bytes inline plus name, path and date. It
 * does not derive from Document, so it is outside Document's known types. It keeps object identity
 * when serialized and displays as its file name.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract(IsReference=true)]
    public class SigneeDocument
    {
        [DataMember] public int SigneeId { get; set; }

        [DataMember] public ServiceAgreementSignee Signee { get; set; }

        [DataMember] public byte[] DocumentBytes { get; set; }

        [DataMember] public string FileName { get; set; }

        [DataMember] public string FilePath { get; set; }

        [DataMember] public DateTime Date { get; set; }

        public override string ToString()
        {
            return FileName;
        }

    }

}
