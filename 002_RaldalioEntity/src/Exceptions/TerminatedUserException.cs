using System.Runtime.Serialization;

namespace Raldalio.Entity.Exceptions
{
    /// <summary>
    /// Thrown when a terminated user is attempted to be reactivated
    /// </summary>
    [DataContract]
    public class TerminatedUserException
    {
        /// <summary>
        /// Message
        /// </summary>
        [DataMember]
        public string Message { get; set; }
    }
}
