/*
 * Maps needs and risk assessments to the NeedAndRiskAssessments table, keyed by UserId, so there
 * is at most one row per UserId.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class NeedsAndRiskAssessmentMap : EntityTypeConfiguration<NeedsAndRiskAssessmentEntity>
    {
        public NeedsAndRiskAssessmentMap()
        {
            ToTable("NeedAndRiskAssessments");
            HasKey(p => p.UserId);
            // These five note columns are non-Unicode, and no length limit is set for them here.
            Property(p => p.CommunicationNotes).IsUnicode(false);
            Property(p => p.SensoryNotes).IsUnicode(false);
            Property(p => p.MobilityNotes).IsUnicode(false);
            Property(p => p.ClientRiskNotes).IsUnicode(false);
            Property(p => p.SiteHazardNotes).IsUnicode(false);
        }
    }
}
