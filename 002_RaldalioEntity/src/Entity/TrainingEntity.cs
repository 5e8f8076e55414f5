/*
 * Ties training data to one user through UserId and the User navigation property.
 */
namespace Raldalio.Entity.Entity
{
    public class TrainingEntity
    {
        public TrainingEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }
    }
}
