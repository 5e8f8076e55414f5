/*
 * Holds the physical-health part of one user's MyLife assessment as strengths and outcomes text
 * plus one item per PhysicalHealthType. SetInfo stores the text and the MyLife link and copies
 * UserId from it. CreateItems appends an item for each enum value not yet in Items, and
 * ShowHeadding checks whether any item has content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class PhysicalHealthDomain
    {
        [DataMember]
        public MyLife MyLife { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public string Strengths { get; set; }

        [DataMember]
        public string Outcomes { get; set; }

        [DataMember]
        public List<PhysicalHealthDomainItem> Items { get; set; }

        public PhysicalHealthDomain()
        {
            Items = new List<PhysicalHealthDomainItem>();
        }

        public void SetInfo(string strenght, string outcome, MyLife life)
        {
            Strengths = strenght;
            Outcomes = outcome;

            MyLife = life;
            UserId = MyLife.UserId;
        }

        public void CreateItems()
        {
            foreach (PhysicalHealthType type in Enum.GetValues(typeof(PhysicalHealthType)).Cast<PhysicalHealthType>().ToList())
            {
                // A lookup by Type keeps at most one generated item per enum value across repeat
                // calls, and existing items are left as they are.
                var temp = Items.FirstOrDefault(p => p.Type == type);
                if (temp == null)
                {
                    var item = new PhysicalHealthDomainItem(this, type);
                    Items.Add(item);
                }
            }
        }

        public bool ShowHeadding()
        {
            foreach (var item in Items)
            {
                if (!string.IsNullOrWhiteSpace(item.Background))
                    return true;
                else if (item.SupportNeeds.Count > 0)
                    return true;
                else if (item.Risks.Count > 0)
                    return true;
            }
            return false;
        }
    }
}
