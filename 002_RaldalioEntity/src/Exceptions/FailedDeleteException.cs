using System.Runtime.Serialization;

namespace Raldalio.Entity.Exceptions
{
    /// <summary>
    /// Generic exception thrown when something fails to delete
    /// </summary>
    [DataContract]
    public class FailedDeleteException
    {
        /// <summary>
        /// Message
        /// </summary>
        [DataMember]
        public string Message { get; set; }
    }
}
