using Raldalio.Shared.Enums.User;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One contact person of a user. ContactOrder Primary marks the main contact.
    /// </summary>
    public class NextOfKinEntity
    {
        public NextOfKinEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        public ContactOrder ContactOrder { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Relationship { get; set; }

        /// <summary>
        /// The address as one line of text, not an AddressEntity.
        /// </summary>
        public string Address { get; set; }

        public string Email { get; set; }

        public string HomePhone { get; set; }

        public string MobilePhone { get; set; }

        public string ContactFrequency { get; set; }

        public bool IncludeInMailMerge { get; set; }

        public bool IsUser { get; set; }

        public bool IsFamily { get; set; }
    }
}
