using System;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One EGL invoice line within an invoicing run.
    /// </summary>
    public class EGLInvoiceHistoryEntity
    {
        public int Id { get; set; }

        public int HistoryId { get; set; }

        public virtual InvoiceHistoryEntity History { get; set; }

        public string ClientName { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public double Amount { get; set; }
    }
}
