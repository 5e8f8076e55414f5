/*
 * Entity Framework mapping for the link rows between an FFS invoice line and an appointment. Each
 * row has its own key and one required reference to each side.
 */
namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    public class FFSInvoiceReportLineAppointmentMap : EntityTypeConfiguration<FFSInvoiceReportLineAppointmentEntity>
    {
        public FFSInvoiceReportLineAppointmentMap()
        {
            this.ToTable("InvoiceReport_FFSLineAppointments");

            this.HasKey(p => p.Id);

            this.HasRequired(p => p.Line).WithMany(p => p.LineAppointments).HasForeignKey(p => p.LineId);
            // The appointment keeps a collection of these rows, LineAppointments, so its links can
            // be reached from the appointment itself.
            this.HasRequired(p => p.Appointment).WithMany(a => a.LineAppointments).HasForeignKey(p => p.AppointmentId);
        }
    }
}
