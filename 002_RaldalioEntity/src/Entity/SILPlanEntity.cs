namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// A SIL plan row of one user, reached through UserEntity.SILPlans. The plan content itself is
    /// kept in SILActionPlanEntity, under UserEntity.ActionPlans.
    /// </summary>
    public class SILPlanEntity
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }
    }
}
