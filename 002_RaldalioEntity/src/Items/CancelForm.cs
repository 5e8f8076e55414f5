/*
 * Data contract recording one cancellation form: which form, who created and approved it, when it
 * was created and closed, and its state. IsReference=true makes the serializer keep object
 * identity across references.
 */
using Raldalio.Shared.Enums.Forms;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [System.Serializable]
    [DataContract(IsReference=true)]
    public class CancelForm
    {
        [DataMember] public int FormId { get; set; }

        [DataMember] public Forms Form { get; set; }

        [DataMember] public string WhoApproved { get; set; }

        [DataMember] public string Creator { get; set; }

        [DataMember] public DateTime DateCreated { get; set; }

        /// <summary>
        /// DateClosed is non-nullable, so it cannot hold null for a form not yet closed; if never
        /// set, it reads DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime DateClosed { get; set; }

        [DataMember] public FormState FormState { get; set; }
    }
}
