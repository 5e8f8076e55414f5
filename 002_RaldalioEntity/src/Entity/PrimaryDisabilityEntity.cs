namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// Marks which of a user's disabilities is the primary one, keyed by the user's Id.
    /// </summary>
    public class PrimaryDisabilityEntity
    {
        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        public int PrimaryDisabilityId { get; set; }
    }
}
