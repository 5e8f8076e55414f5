/*
 * A team in a hierarchy. It has a leader, a TeamTypeEntity, a Rank, an optional parent, child
 * teams and a member list.
 */
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    public class TeamEntity
    {
        /// <summary>
        /// Users and ChildTeams start empty. ParentTeam stays null, and the nullable ParentTeamId
        /// allows a team that has no parent.
        /// </summary>
        public TeamEntity()
        {
            Users = new List<UserEntity>();
            ChildTeams = new List<TeamEntity>();
        }

        public TeamEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public UserEntity Leader { get; set; }

        /// <summary>
        /// LeaderId is a non-nullable int, so every team stores a leader id, which is 0 unless set.
        /// </summary>
        public int LeaderId { get; set; }

        public string Name { get; set; }

        public int Rank { get; set; }

        public TeamEntity ParentTeam { get; set; }

        public int? ParentTeamId { get; set; }

        public List<TeamEntity> ChildTeams { get; set; }

        public TeamTypeEntity Type { get; set; }

        public int TeamTypeId { get; set; }

        public virtual List<UserEntity> Users { get; set; }
    }
}
