/*
 * Holds one support need on a domain item: the need text, who supports the person and how, and the
 * hours required as a float, linked to its DomainItemEntity by DomainItemId and DomainItem.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    [DataContract]
    public class DomainSupportNeedsEntity
    {
        public DomainSupportNeedsEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int DomainItemId { get; set; }

        public DomainItemEntity DomainItem { get; set; }

        public string Value { get; set; }

        public string WhoWillSupportYou { get; set; }

        public string HowWillYouBeSupported { get; set; }

        public float HourRequired { get; set; }
    }
}
