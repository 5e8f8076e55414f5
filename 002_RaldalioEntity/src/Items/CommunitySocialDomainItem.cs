using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class CommunitySocialDomainItem : DomainItem
    {
        public CommunitySocialDomainItem()
        {
        }

        /// <summary>
        /// Copies domain.UserId into DomianId and tags the record as CommunitySocial. The base constructor
        /// starts the lists empty. A null domain throws.
        /// </summary>
        public CommunitySocialDomainItem(CommunitySocialDomain domain, CommunityAccessAndSocialParticipationType type)
        {
            Type = type;
            DomainTypes = DomainType.CommunitySocial;
            Background = string.Empty;
            DomianId = domain.UserId;
        }

        [DataMember]
        public int DomianId { get; set; }

        [DataMember]
        public CommunityAccessAndSocialParticipationType Type { get; set; }
    }
}
