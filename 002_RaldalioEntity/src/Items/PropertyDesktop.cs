/*
 * Desktop computer form of Property with no extra fields, shown by its Identifier.
 */
using System;
using System.Runtime.Serialization;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Property;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract(IsReference = true)]
    public class PropertyDesktop : Property
    {
        public PropertyDesktop()
        {
        }

        /// <summary>
        /// Takes a base Property's fields after the base constructor has run. History ends up as
        /// the source's own list, and OwnerId is kept only when the source's Owner is non-null.
        /// </summary>
        public PropertyDesktop(Property property)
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
