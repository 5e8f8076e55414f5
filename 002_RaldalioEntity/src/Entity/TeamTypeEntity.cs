/*
 * A team type named in Value, which TeamEntity references through TeamTypeId.
 */
namespace Raldalio.Entity.Entity
{
    public class TeamTypeEntity
    {
        public TeamTypeEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public string Value { get; set; }
    }
}
