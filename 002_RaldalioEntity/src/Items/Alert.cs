/*
 * A text alert attached to a user, stamped with its creation time and the name held in Ceator.
 */
using Raldalio.Shared.Enums.General;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class Alert
    {
        #region Constructor
        /// <summary>
        /// Defaults DateCreated to local DateTime.Now and AlertType to Both, so callers only set
        /// what differs.
        /// </summary>
        public Alert()
        {
            DateCreated = DateTime.Now;
            AlertType = AlertType.Both;
        }

        #endregion

        #region Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public string AlertText { get; set; }

        [DataMember]
        public string Ceator { get; set; }

        [DataMember]
        public DateTime DateCreated { get; set; }

        [DataMember]
        public AlertType AlertType { get; set; }

        #endregion
    }
}
