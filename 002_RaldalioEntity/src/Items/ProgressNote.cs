/*
 * Holds one progress note about a user: date, client name, optional coordinator id, a Category and
 * a CategoryStaff value, title, author, editor, note text and a ViewStatus.
 */
using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.ProgressNotes;
using Raldalio.Utilities;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class ProgressNote
    {
        [DataMember]
        public int Id { get; set; }
        /// <summary>
        /// User and UserId are both carried, and nothing here keeps them in agreement; a note can
        /// arrive with only the id set.
        /// </summary>
        [DataMember]
        public User User { get; set; }
        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public string ClientName { get; set; }
        [DataMember]
        public int? CoordinatorId { get; set; }
        [DataMember]
        public DateTime Date { get; set; }
        [DataMember]
        public Category Category { get; set; }
        [DataMember]
        public CategoryStaff CategoryStaff { get; set; } 
        [DataMember]
        public string Title { get; set; }
        /// <summary>
        /// AuthorId, Author and AuthorName are three separate members, each filled independently by
        /// whatever builds the note.
        /// </summary>
        [DataMember]
        public int AuthorId { get; set; }
        [DataMember]
        public string Author { get; set; }
        [DataMember]
        public string AuthorName { get; set; } 
        [DataMember]
        public string CategoryName { get; set; } 
        [DataMember]
        public string EditedBy { get; set; } 
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public ProgressNotesViewStatus ViewStatus { get; set; }
    }
}
