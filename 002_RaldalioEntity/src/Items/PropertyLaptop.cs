/*
 * Laptop form of Property that adds only a make/model string and is shown by its Identifier.
 */
using System;
using System.Runtime.Serialization;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Property;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract(IsReference = true)]
    public class PropertyLaptop : Property
    {
        public PropertyLaptop()
        {
        }

        /// <summary>
        /// Copies base fields from the source, sharing its History list and taking OwnerId only
        /// with a loaded Owner. MakeModel is not copied and stays null.
        /// </summary>
        public PropertyLaptop(Property property)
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
        public string MakeModel { get; set; }

        public override string ToString()
        {
            return Identifier;
        }
    }
}
