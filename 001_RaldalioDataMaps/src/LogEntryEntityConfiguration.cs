/*
 * Maps log entries to the LogEntries table by Id; Timestamp is required, and Level is required and
 * capped at 50 characters.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class LogEntryEntityConfiguration : EntityTypeConfiguration<LogEntryEntity>
    {
        public LogEntryEntityConfiguration()
        {
            ToTable("LogEntries");
            HasKey(e => e.Id);

            Property(e => e.Timestamp).IsRequired();
            Property(e => e.Level).IsRequired().HasMaxLength(50);
        }
    }
}
