using System;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One application log entry.
    /// </summary>
    public class LogEntryEntity
    {
        public int Id { get; set; }

        public DateTime Timestamp { get; set; }

        public string Level { get; set; }

        public string Message { get; set; }

        public string Exception { get; set; }

        public string StackTrace { get; set; }

        public string SourceContext { get; set; }

        public int SessionId { get; set; }

        public int UserId { get; set; }

        /// <summary>
        /// The user the logged action was done for, when it differs from UserId.
        /// </summary>
        public int ContextUserId { get; set; }
    }
}
