/*
 * Maps progress notes to ProgressNotes by Id, each linked to a required author.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class ProgressNoteMap : EntityTypeConfiguration<ProgressNoteEntity>
    {
        public ProgressNoteMap()
        {
            HasKey(p => p.Id);
            ToTable("ProgressNotes");

            // AuthorId must point at an existing author; WithMany() adds no notes collection on
            // the author side.
            HasRequired(p => p.AuthorObj).WithMany().HasForeignKey(p => p.AuthorId);
        }
    }
}
