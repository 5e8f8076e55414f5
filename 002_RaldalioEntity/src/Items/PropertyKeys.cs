/*
 * Keys form of Property with no fields of its own; ToString gives the Identifier, which may be
 * null.
 */
using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Property;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract(IsReference = true)]
    public class PropertyKeys : Property
    {
        public PropertyKeys()
        {
        }

        /// <summary>
        /// Copies the base fields onto a new keys item. The History list is shared rather than
        /// duplicated, and OwnerId is copied only alongside a loaded Owner.
        /// </summary>
        public PropertyKeys(Property property)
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
