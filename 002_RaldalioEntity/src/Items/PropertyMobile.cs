/*
 * Mobile phone form of Property, adding a serial number, a make/model and a link to a
 * MoblieNumberProperty held both as an object and as a nullable id.
 */
using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Property;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract(IsReference = true)]
    public class PropertyMobile : Property
    {
        public PropertyMobile()
        {
        }

        /// <summary>
        /// Copies only the shared base fields, sharing the source's History list and taking OwnerId
        /// only with a loaded Owner. The serial number, make/model and number link stay unset.
        /// </summary>
        public PropertyMobile(Property property)
        {
            if (property.Owner != null)
            {
                OwnerId = property.OwnerId;
                Owner = property.Owner;
            }

            Id = property.Id;
            History = property.History;
            Identifier = property.Identifier;
            Type = property.Type;
            Status = property.Status;
        }
        [DataMember]
        public string SerialNumber { get; set; }
        /// <summary>
        /// MoblieNumber and MobileNumberId are separate members, and nothing here keeps them in
        /// step.
        /// </summary>
        [DataMember]
        public MoblieNumberProperty MoblieNumber { get; set; }
        [DataMember]
        public int? MobileNumberId { get; set; }
        [DataMember]
        public string MakeModel { get; set; }

        public override string ToString()
        {
            return Identifier;
        }
    }
}
