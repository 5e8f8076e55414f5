using System;
using Raldalio.Shared.Enums.ProgressNotes;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// A note written about one user (UserId) by an author (AuthorId).
    /// </summary>
    public class ProgressNoteEntity
    {
        public ProgressNoteEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        public string ClientName { get; set; }

        public DateTime Date { get; set; }

        public Category Category { get; set; }

        public CategoryStaff CategoryStaff { get; set; }

        public string Title { get; set; }

        public string Note { get; set; }

        public ProgressNotesViewStatus ViewStatus { get; set; }

        public int AuthorId { get; set; }

        public virtual UserEntity AuthorObj { get; set; }

        /// <summary>
        /// The author's name as stored with the note.
        /// </summary>
        public string Author { get; set; }

        public string EditedBy { get; set; }
    }
}
