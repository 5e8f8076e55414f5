namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// The photo id file of one user, keyed by the user's Id.
    /// </summary>
    public class PhotoIdEntity
    {
        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        public string FileName { get; set; }

        public string FilePath { get; set; }
    }
}
