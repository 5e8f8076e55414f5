using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class ChoiceControlDomainItem : DomainItem
    {
        public ChoiceControlDomainItem()
        {
        }

        /// <summary>
        /// Copies domain.UserId into DomianId and tags the record as ChoiceControl. The base constructor
        /// starts the lists empty. A null domain throws.
        /// </summary>
        public ChoiceControlDomainItem(ChoiceControlDomain domain, ChoiceAndControlType type)
        {
            Type = type;
            DomainTypes = DomainType.ChoiceControl;
            Background = string.Empty;
            DomianId = domain.UserId;
        }

        [DataMember]
        public int DomianId { get; set; }

        [DataMember]
        public ChoiceAndControlType Type { get; set; }
    }
}
