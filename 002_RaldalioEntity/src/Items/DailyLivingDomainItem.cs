using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class DailyLivingDomainItem : DomainItem
    {
        public DailyLivingDomainItem()
        {
        }

        /// <summary>
        /// Copies domain.UserId into DomianId and tags the record as DailyLiving. The base constructor
        /// starts the lists empty. A null domain throws.
        /// </summary>
        public DailyLivingDomainItem(DailyLivingDomain domain, DailyLivingTypes type)
        {
            Type = type;
            DomainTypes = DomainType.DailyLiving;
            Background = string.Empty;
            DomianId = domain.UserId;
        }

        [DataMember]
        public int DomianId { get; set; }

        [DataMember]
        public DailyLivingTypes Type { get; set; }
    }
}
