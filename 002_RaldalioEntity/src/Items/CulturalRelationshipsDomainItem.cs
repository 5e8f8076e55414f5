using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class CulturalRelationshipsDomainItem : DomainItem
    {
        public CulturalRelationshipsDomainItem()
        {
        }

        /// <summary>
        /// Copies domain.UserId into DomianId and tags the record as CulturalRelationships. The base constructor
        /// starts the lists empty. A null domain throws.
        /// </summary>
        public CulturalRelationshipsDomainItem(CulturalRelationshipsDomain domain, CulturalAndRelationshipsType type)
        {
            Type = type;
            DomainTypes = DomainType.CulturalRelationships;
            Background = string.Empty;
            DomianId = domain.UserId;
        }

        [DataMember]
        public int DomianId { get; set; }

        [DataMember]
        public CulturalAndRelationshipsType Type { get; set; }
    }
}
