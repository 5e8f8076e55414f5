/*
 * A desktop property item; it adds only a typed Clone to PropertyEntity.
 */
namespace Raldalio.Entity.Entity
{
    public class PropertyDesktopEntity : PropertyEntity
    {
        public PropertyDesktopEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }
    }
}
