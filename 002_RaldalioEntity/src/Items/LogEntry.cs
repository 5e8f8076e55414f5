using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A log line sent by a client program.
    /// </summary>
    [Serializable, DataContract]
    public class LogEntry
    {
        [DataMember]
        public DateTime Timestamp { get; set; }

        [DataMember]
        public string Level { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string Exception { get; set; }

        [DataMember]
        public string StackTrace { get; set; }

        [DataMember]
        public string SourceContext { get; set; }

        [DataMember]
        public int SessionId { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public int ContextUserId { get; set; }
    }
}
