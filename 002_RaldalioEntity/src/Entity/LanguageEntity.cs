using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    public class LanguageEntity
    {
        public LanguageEntity()
        {
            UserList = new HashSet<UserEntity>();
        }

        public LanguageEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The other side of UserEntity.Languages (link table userlanguages).
        /// </summary>
        public virtual ICollection<UserEntity> UserList { get; set; }
    }
}
