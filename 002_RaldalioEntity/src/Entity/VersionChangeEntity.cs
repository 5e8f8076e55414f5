/*
 * Stores one text change belonging to a version, linked by VersionId and the Version object, with
 * Clone delegating to EntityHelper.ShallowCopyEntity.
 */
namespace Raldalio.Entity.Entity
{
    public class VersionChangeEntity
    {
        public VersionChangeEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int VersionId { get; set; }

        public VersionEntity Version { get; set; }

        public string Change { get; set; }
    }
}
