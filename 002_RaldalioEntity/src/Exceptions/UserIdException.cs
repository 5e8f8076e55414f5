using System.Runtime.Serialization;

namespace Raldalio.Entity.Exceptions
{
    /// <summary>
    /// Thrown when a user has an invalid id
    /// </summary>
    [DataContract]
    public class UserIdException
    {
        /// <summary>
        /// Message
        /// </summary>
        [DataMember]
        public string Message { get; set; }
        /// <summary>
        /// New user id
        /// </summary>
        [DataMember]
        public string NewUserId { get; set; }
    }
}
