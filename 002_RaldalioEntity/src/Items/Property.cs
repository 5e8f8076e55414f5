/*
 * Base record for an item of issued property: id, optional owner, identifier, type, status and
 * issue history. The six subclasses named as known types add their own fields. IsReference makes
 * the serializer write shared objects once and refer back, so the Property to History to
 * PropertyHistory.Property cycle can be serialized. KnownType lets a subclass instance travel
 * where a Property is declared.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Property;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract(IsReference = true)]
    [KnownType(typeof(PropertyCar))]
    [KnownType(typeof(PropertyHopCard))]
    [KnownType(typeof(PropertyKeys))]
    [KnownType(typeof(PropertyMobile))]
    [KnownType(typeof(PropertyDesktop))]
    [KnownType(typeof(PropertyLaptop))]
    public class Property
    {
        /// <summary>
        /// Copies every field, including an OwnerId with no loaded Owner. History is assigned by
        /// reference, so both objects share one list. A null argument throws NullReferenceException
        /// on the first read.
        /// </summary>
        public Property(Property property)
        { 
            Id = property.Id;
            OwnerId = property.OwnerId;
            Owner = property.Owner;
            Identifier = property.Identifier;
            Type = property.Type;
            Status = property.Status;
            History = property.History;
        }

        /// <summary>
        /// Leaves a new item with Id 0 and an empty, non-null History. DataContractSerializer skips
        /// this constructor when deserializing, so a missing History member stays null.
        /// </summary>
        public Property()
        {
            Id = 0;
            History = new List<PropertyHistory>();
        }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int? OwnerId { get; set; }
        [DataMember]
        public User Owner { get; set; }
        [DataMember]
        public List<PropertyHistory> History { get; set; }
        [DataMember]
        public string Identifier { get; set; }
        [DataMember]
        public Shared.Enums.General.PropertyType Type { get; set; }
        [DataMember]
        public PropertyItemStatus Status { get; set; }
    }
}
