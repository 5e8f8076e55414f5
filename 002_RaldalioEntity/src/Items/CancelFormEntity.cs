using System;
using System.Runtime.Serialization;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.Forms;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// This class represents cancellation form to be filled in when staff has to cancel a client appointment    
    /// </summary>
    [DataContract]
    public class CancelFormEntity
    {
        /// <summary>
        /// Clone method
        /// </summary>
        /// <returns></returns>
        public CancelFormEntity Clone()
        {
            // This is a shallow copy: the clone and the original point to the same Form, so an
            // edit to Form through either one shows in both.
            return EntityHelper.ShallowCopyEntity(this);
        }
      
        /// <summary>
        /// Id of FormEntity this form is an extension of
        /// </summary>
        [DataMember]
        public int FormId { get; set; }

        /// <summary>
        /// FormEntity
        /// </summary>
        [DataMember]
        public FormsEntity Form { get; set; }

        /// <summary>
        /// Who told us about the cancellation
        /// </summary>
        [DataMember]
        public string WhoApproved { get; set; }

        /// <summary>
        /// Creator of the cancellation
        /// </summary>
        [DataMember]
        public string Creator { get; set; }

        /// <summary>
        /// Date Created
        /// </summary>
        [DataMember]
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Date Closed
        /// </summary>
        [DataMember]
        public DateTime DateClosed { get; set; }

        /// <summary>
        /// Whether the cancellation was submitted and is pending review, validation, or has been approved and closed
        /// </summary>
        [DataMember]
        public FormState FormState { get; set; }
    }
}
