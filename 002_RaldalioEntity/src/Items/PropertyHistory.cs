using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Property;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// IsReference is needed because this record points back to its Property, whose History holds
    /// this record. Without it, serializing the cycle would fail.
    /// </summary>
    [Serializable,DataContract(IsReference = true)]
    public class PropertyHistory
    {
        public PropertyHistory()
        {
        }

        /// <summary>
        /// Starts a new issue record for the property's current owner, dated with local time now.
        /// When Owner is null, User and UserId stay null. ReturnDate keeps DateTime.MinValue until
        /// it is set.
        /// </summary>
        public PropertyHistory(Property property)
        {
            Property = property;
            PropertyId = property.Id;
            IssueDate = DateTime.Now;

            if (property.Owner != null)
            {
                User = property.Owner;
                UserId = property.Owner.Id;
            }
        }
       
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int PropertyId { get; set; }
        [DataMember]
        public Property Property { get; set; }
        [DataMember]
        public int? UserId { get; set; }
        [DataMember]
        public int? ServiceId { get; set; } 
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public User User { get; set; }
        [DataMember]
        public PropertyServices Service { get; set; }
        [DataMember]
        public PropertyHistoryStatus ReturnStatus { get; set; }
        [DataMember]
        public DateTime IssueDate { get; set; }
        [DataMember]
        public DateTime ReturnDate { get; set; }
    }
}
