namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// Links one FFS line of an invoice report to one appointment it covers.
    /// </summary>
    public class FFSInvoiceReportLineAppointmentEntity
    {
        public int Id { get; set; }

        public int LineId { get; set; }

        public virtual FFSInvoiceReportLineEntity Line { get; set; }

        public int AppointmentId { get; set; }

        public virtual AppointmentEntity Appointment { get; set; }
    }
}
