/*
 * Hop card form of Property, adding nothing to the base and shown as its Identifier.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract(IsReference = true)]
    public class PropertyHopCard : Property
    {
        public PropertyHopCard()
        {
        }

        /// <summary>
        /// Copies Id, the History reference, Identifier, Type and Status from the source; with no
        /// loaded Owner the card gets neither Owner nor OwnerId.
        /// </summary>
        public PropertyHopCard(Property property)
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
