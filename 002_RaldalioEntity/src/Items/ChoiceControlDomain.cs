/*
 * Holds one user's choice-and-control assessment: free-text strengths and outcomes, a link to the
 * owning MyLife record, and one item per ChoiceAndControlType. SetInfo fills the text fields and
 * copies the user id from MyLife. CreateItems then tops up Items so each enum value has an item,
 * and ShowHeadding reports whether any item holds content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class ChoiceControlDomain
    {
        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public MyLife MyLife { get; set; }

        [DataMember]
        public string Strengths { get; set; }

        [DataMember]
        public string Outcomes { get; set; }

        [DataMember]
        public List<ChoiceControlDomainItem> Items { get; set; }

        public ChoiceControlDomain()
        {
            Items = new List<ChoiceControlDomainItem>();
        }

        public void SetInfo(string strenght, string outcome, MyLife life)
        {
            Strengths = strenght;
            Outcomes = outcome;

            MyLife = life;
            // UserId is copied once from MyLife here, so a later change to MyLife.UserId is not
            // reflected. A null life throws at this read, after the first three properties have
            // already been assigned.
            UserId = MyLife.UserId;
        }

        public void CreateItems()
        {
            foreach (ChoiceAndControlType type in Enum.GetValues(typeof(ChoiceAndControlType)).Cast<ChoiceAndControlType>().ToList())
            {
                var temp = Items.FirstOrDefault(p => p.Type == type);
                if (temp == null)
                {
                    var item = new ChoiceControlDomainItem(this, type);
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
