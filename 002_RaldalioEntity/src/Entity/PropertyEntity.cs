using System.Collections.Generic;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Property;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// KnownType lists each subtype so DataContract serialization can round-trip a PropertyEntity
    /// reference; a new subtype must be added here.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PropertyCarEntity))]
    [KnownType(typeof(PropertyHopCardEntity))]
    [KnownType(typeof(PropertyKeysEntity))]
    [KnownType(typeof(PropertyMobileEntity))]
    [KnownType(typeof(PropertyDesktopEntity))]
    [KnownType(typeof(PropertyLaptopEntity))]
    public abstract class PropertyEntity
    {
        public int Id { get; set; }

        /// <summary>
        /// Nullable OwnerId: unissued property has no owner.
        /// </summary>
        public int? OwnerId { get; set; }

        public UserEntity Owner { get; set; }

        /// <summary>
        /// History is not initialised here and may be null on a new instance.
        /// </summary>
        public ICollection<PropertyHistoryEntity> History { get; set; }

        public string Identifier { get; set; }

        public PropertyType Type { get; set; }

        public PropertyItemStatus Status { get; set; }
    }
}
