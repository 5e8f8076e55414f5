/*
 * A keys property item; it adds only a typed Clone to PropertyEntity.
 */
namespace Raldalio.Entity.Entity
{
    public class PropertyKeysEntity : PropertyEntity
    {
        public PropertyKeysEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }
    }
}
