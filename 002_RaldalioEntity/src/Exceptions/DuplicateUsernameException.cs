using System.Runtime.Serialization;

namespace Raldalio.Entity.Exceptions
{
    /// <summary>
    /// Thrown when there is a duplicate username
    /// </summary>
    [DataContract]
    public class DuplicateUsernameException
    {
        /// <summary>
        /// Message
        /// </summary>
        [DataMember]
        public string Message { get; set; }
    }
}
