namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One changed property within an audit, with its value before and after as text.
    /// </summary>
    public class AuditEditEntity
    {
        public int Id { get; set; }

        public int AuditId { get; set; }

        public virtual AuditEntity Audit { get; set; }

        public string PropertyName { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }
    }
}
