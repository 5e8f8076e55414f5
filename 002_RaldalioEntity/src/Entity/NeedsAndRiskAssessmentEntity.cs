namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// Needs and risk notes of one client, keyed by the user's Id.
    /// </summary>
    public class NeedsAndRiskAssessmentEntity
    {
        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        public string CommunicationNotes { get; set; }

        public string SensoryNotes { get; set; }

        public string MobilityNotes { get; set; }

        public string ClientRiskNotes { get; set; }

        public string SiteHazardNotes { get; set; }
    }
}
