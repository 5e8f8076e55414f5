/*
 * Car form of Property, adding WoF expiry, registration due and service dates and a make/model,
 * and shown by its Identifier.
 */
using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Property;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract(IsReference = true)]
    public class PropertyCar : Property
    {
        public PropertyCar()
        {
        }

        /// <summary>
        /// Runs the base constructor, then overwrites Id and History, so the car shares the
        /// source's History list. OwnerId and Owner are copied only when Owner is loaded. The
        /// car-only dates stay DateTime.MinValue and MakeModel null until set.
        /// </summary>
        public PropertyCar(Property property)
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
        public DateTime WoFExpiration { get; set; }
        [DataMember]
        public DateTime RegistrationDue { get; set; }
        [DataMember]
        public DateTime ServiceDate { get; set; }  
        [DataMember]
        public string MakeModel { get; set; }

        public override string ToString()
        {
            return Identifier;
        }
    }
}
