/*
 * Abstract serializable base for property items: an identifier, type, status, optional owner and
 * an issue history. KnownType lets a data contract serializer read the car, hop card, keys,
 * mobile, desktop and laptop subclasses through a member declared as PropertyEntity.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Property;

namespace Raldalio.Entity.Entity
{
    [DataContract]
    [KnownType(typeof(PropertyCarEntity))]
    [KnownType(typeof(PropertyHopCardEntity))]
    [KnownType(typeof(PropertyKeysEntity))]
    [KnownType(typeof(PropertyMobileEntity))]
    [KnownType(typeof(PropertyDesktopEntity))]
    [KnownType(typeof(PropertyLaptopEntity))]
    public abstract class PropertyEntity
    {
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Nullable, so an item can exist with no owner.
        /// </summary>
        [DataMember]
        public int? OwnerId { get; set; }

        [DataMember]
        public UserEntity Owner { get; set; }

        /// <summary>
        /// Not set up by any constructor here, so History is null on a new item until it is
        /// assigned.
        /// </summary>
        [DataMember]
        public ICollection<PropertyHistoryEntity> History { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public PropertyType Type { get; set; }

        [DataMember]
        public PropertyItemStatus Status { get; set; }
    }
}
