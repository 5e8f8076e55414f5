namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// Links one claim of a support claim line to one appointment it covers.
    /// </summary>
    public class SupportClaimReportLineClaimAppointmentEntity
    {
        public int Id { get; set; }

        public int LineClaimId { get; set; }

        public virtual SupportClaimReportLineClaimEntity LineClaim { get; set; }

        public int AppointmentId { get; set; }

        public virtual AppointmentEntity Appointment { get; set; }
    }
}
