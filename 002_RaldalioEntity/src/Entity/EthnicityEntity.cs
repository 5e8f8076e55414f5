using System.Collections.Generic;
using Raldalio.Shared.Enums.User;

namespace Raldalio.Entity.Entity
{
    public class EthnicityEntity
    {
        public EthnicityEntity()
        {
            UserList = new HashSet<UserEntity>();
        }

        public EthnicityEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public EthnicitySubType Type { get; set; }

        /// <summary>
        /// The other side of UserEntity.Ethnicities (link table userethnicities).
        /// </summary>
        public virtual ICollection<UserEntity> UserList { get; set; }
    }
}
