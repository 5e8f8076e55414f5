/*
 * Property subtype for a mobile number, referenced from PropertyMobile.MoblieNumber; it adds no
 * fields and shows itself by its Identifier.
 */
using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Property;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract]
    public class MoblieNumberProperty : Property
    {
        public MoblieNumberProperty()
        {
        }

        /// <summary>
        /// Copies the base fields from a Property and shares its History list. OwnerId and Owner
        /// come across only when Owner is loaded; otherwise OwnerId stays null.
        /// </summary>
        public MoblieNumberProperty(Property property)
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

        public override string ToString()
        {
            return Identifier;
        }
    }
}
