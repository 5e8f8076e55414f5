using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A team with one leader, an optional parent team (null ParentTeamId: top level) and members.
    /// </summary>
    [Serializable, DataContract]
    public class Team
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Rank { get; set; }

        [DataMember]
        public int LeaderId { get; set; }

        [DataMember]
        public User Leader { get; set; }

        [DataMember]
        public int? ParentTeamId { get; set; }

        [DataMember]
        public Team ParentTeam { get; set; }

        [DataMember]
        public int TeamTypeId { get; set; }

        [DataMember]
        public TeamType Type { get; set; }

        [DataMember]
        public List<User> Users { get; set; }

        [DataMember]
        public List<Team> ChildTeams { get; set; }
    }
}
