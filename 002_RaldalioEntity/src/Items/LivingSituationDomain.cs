/*
 * Stores the living-situation part of one user's MyLife assessment: strengths and outcomes text
 * and one item per LivingSituationType. SetInfo sets the text and the MyLife link and copies its
 * UserId. CreateItems adds items for types not yet present, and ShowHeadding reports whether any
 * item holds content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class LivingSituationDomain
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
        public List<LivingSituationDomainItem> Items { get; set; }

        public LivingSituationDomain()
        {
            Items = new List<LivingSituationDomainItem>();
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
            foreach (LivingSituationType type in Enum.GetValues(typeof(LivingSituationType)).Cast<LivingSituationType>().ToList())
            {
                var temp = Items.FirstOrDefault(p => p.Type == type);
                if (temp == null)
                {
                    var item = new LivingSituationDomainItem(this, type);
                    Items.Add(item);
                }
            }
        }

        public bool ShowHeadding()
        {
            foreach (var item in Items)
            {
                // The first item with non-blank Background, or any SupportNeeds or Risks entry,
                // ends the loop with true; whitespace-only Background does not count.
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
