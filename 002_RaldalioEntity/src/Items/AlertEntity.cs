using System;
using System.Runtime.Serialization;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.General;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Entity class for AlertsEntity
    /// </summary>
    [DataContract]
    [Serializable]
    public class AlertEntity
    {
        /// <summary>
        /// Clone method
        /// </summary>
        /// <returns></returns>
        public AlertEntity Clone()
        {
            // This is a shallow copy: the User reference is shared, so changing the user through
            // the clone also changes it for the original.
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// Alert Id
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// User Id
        /// </summary>
        [DataMember]
        public int UserId { get; set; }

        /// <summary>
        /// User
        /// </summary>
        [DataMember]
        public UserEntity User { get; set; }

        /// <summary>
        /// Alert Text
        /// </summary>
        [DataMember]
        public string AlertText { get; set; }

        /// <summary>
        /// Creator
        /// </summary>
        [DataMember]
        public string Ceator { get; set; }

        /// <summary>
        /// Date this document was created
        /// </summary>
        [DataMember]
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Alert type
        /// </summary>
        [DataMember]
        public AlertType AlertType { get; set; }
    }
}
