/*
 * A hop card property item; it adds only a typed Clone to PropertyEntity.
 */
namespace Raldalio.Entity.Entity
{
    public class PropertyHopCardEntity : PropertyEntity
    {
        public PropertyHopCardEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }
    }
}
