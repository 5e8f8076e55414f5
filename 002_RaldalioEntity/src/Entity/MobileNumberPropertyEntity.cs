/*
 * A property item for a mobile number; it adds only a typed Clone to PropertyEntity.
 */
namespace Raldalio.Entity.Entity
{
    public class MobileNumberPropertyEntity : PropertyEntity
    {
        public MobileNumberPropertyEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }
    }
}
