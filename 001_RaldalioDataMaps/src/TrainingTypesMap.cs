/*
 * Maps a staff training record and its three kinds of entries (further, health and other) to
 * separate tables. StaffTraining is keyed by UserId, and each entry table links back to it through
 * its own UserId column, so a user can have many entries of each kind. The entry maps set no key,
 * so EF conventions choose theirs.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    class FurtherTrainingMap : EntityTypeConfiguration<FurtherTrainingEntity>
    {
        public FurtherTrainingMap()
        {
            ToTable("FurtherTraining");
        }
    }
    class HealthTrainingMap : EntityTypeConfiguration<HealthTrainingEntity>
    {
        public HealthTrainingMap()
        {
            ToTable("HealthTraining");
        }
    }
    class OtherTrainingMap : EntityTypeConfiguration<OtherTrainingEntity>
    {
        public OtherTrainingMap()
        {
            ToTable("OtherTraining");
        }
    }
    class StaffTrainingMap : EntityTypeConfiguration<StaffTrainingEntity>
    {
        public StaffTrainingMap()
        {
            ToTable("StaffTraining");
            HasKey(p => p.UserId);

            // Entries must match an existing StaffTraining row by UserId; the same pattern repeats
            // for other and health training.
            HasMany(p => p.FurtherTraining)
                .WithRequired(p => p.Training)
                .HasForeignKey(p => p.UserId);

            HasMany(p => p.OtherTraining)
                .WithRequired(p => p.Training)
                .HasForeignKey(p => p.UserId);

            HasMany(p => p.HealthTraining)
                .WithRequired(p => p.Training)
                .HasForeignKey(p => p.UserId);
        }
    }
}
