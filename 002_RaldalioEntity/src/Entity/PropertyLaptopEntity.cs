/*
 * A laptop property item. It adds a serialized MakeModel string and a typed Clone to
 * PropertyEntity.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    [DataContract(IsReference = true)]
    public class PropertyLaptopEntity : PropertyEntity
    {
        public PropertyLaptopEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        [DataMember]
        public string MakeModel { get; set; }
    }
}
