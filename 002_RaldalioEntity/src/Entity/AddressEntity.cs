/*
 * Two plain data classes. The first is a user's address, keyed by the user's own id, so each user
 * has at most one address row. The second is a limit tied to a service type, with minimum, maximum
 * and admin rates.
 */
using Raldalio.Shared.Enums.User;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class AddressEntity
    {
        public AddressEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        [Key]
        public int UserId { get; set; }
        [ForeignKey("UserId")]
        public virtual UserEntity User { get; set; }

        public string Street { get; set; }

        public string Suburb { get; set; }

        public string City { get; set; }

        public Province Province { get; set; }

        public string PostalCode { get; set; }

        public Zone Zone { get; set; }

        public AccommodationType AccommodationType { get; set; }

        public LivingSituation LivingSituation { get; set; }

        public string SecurityCode { get; set; }
    }
    public class LimitEntity
    {
        public int Id { get; set; }

        public int ServiceTypeId { get; set; }
        public ServiceTypeEntity ServiceType { get; set; }

        public Raldalio.Shared.Enums.Administration.LimitType Type { get; set; }

        public float MinRate { get; set; }

        public float MaxRate { get; set; }

        public float AdminRate { get; set; }

        /// <summary>
        /// Starts at int.MaxValue, which becomes 2147483648 as a float. A new limit therefore
        /// carries a very large cap until a real amount is set.
        /// </summary>
        public float MaxAmount { get; set; } = int.MaxValue;

        public bool Ignore { get; set; }
    }
}
