using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;

namespace Raldalio.Entity
{
    public static partial class Mapper
    {
        /// <summary>
        /// Copies a stored user risk field for field. A null input gives null.
        /// </summary>
        public static UserRisk MapUserRisk(UserRiskEntity risk)
        {
            return risk != null
                ? new UserRisk
                {
                    Id = risk.Id, UserId = risk.UserId, CeasedDate = risk.CeasedDate, IsArchived = risk.IsArchived
                }
                : null;
        }
    }
}
