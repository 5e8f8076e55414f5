/*
 * Disabilities grouped under disability types. Each disability has one type through TypeId and
 * links to many users, and each type lists its disabilities.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class DisabilityEntity
    {
        /// <summary>
        /// Users starts as an empty set so users can be linked without a null check.
        /// </summary>
        public DisabilityEntity()
        {
            Users = new HashSet<UserEntity>();
        }

        public DisabilityEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        [Key]
        public int Id { get; set; }

        public string Name { get; set; }

        public string Resource { get; set; }

        public int TypeId { get; set; }
        [ForeignKey("TypeId")]
        public DisabilityTypeEntity Type { get; set; }

        public ICollection<UserEntity> Users { get; set; }
    }

    public class DisabilityTypeEntity
    {
        /// <summary>
        /// Disabilities starts empty so entries can be added at once. Because the collection is
        /// virtual, the ORM can also lazy-load it.
        /// </summary>
        public DisabilityTypeEntity()
        {
            Disabilities = new HashSet<DisabilityEntity>();
        }

        public DisabilityTypeEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public string Value { get; set; }

        public virtual ICollection<DisabilityEntity> Disabilities { get; set; }
    }
}
