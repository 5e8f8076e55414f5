using System;
using System.Runtime.Serialization;
using Raldalio.Entity.Entity;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Entity class for LeaveDateEntity
    /// </summary>
    [DataContract]
    [Serializable]
    public class LeaveDateEntity
    {
        /// <summary>
        /// Clone method
        /// </summary>
        /// <returns></returns>
        public LeaveDateEntity Clone()
        {
            // This is a shallow copy, so User is shared between the clone and the original; the
            // date and id values are copied.
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// Id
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
        /// Leave start date
        /// </summary>
        [DataMember]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Leave end date
        /// </summary>
        [DataMember]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Leave type
        /// </summary>
        [DataMember]
        public Shared.Enums.Leave.LeaveBalanceType LeaveType { get; set; }
    }
}
