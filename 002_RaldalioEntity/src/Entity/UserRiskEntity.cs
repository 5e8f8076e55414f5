using System;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// A risk recorded against one user. It stays visible until CeasedDate is set and may be
    /// archived.
    /// </summary>
    public class UserRiskEntity
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public DateTime? CeasedDate { get; set; }

        public bool IsArchived { get; set; }
    }
}
