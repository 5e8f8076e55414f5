/*
 * Represents the daily-living part of one user's MyLife assessment, with strengths and outcomes
 * text and one item per DailyLivingTypes value. SetInfo stores the text and the MyLife link and
 * copies UserId from it. CreateItems fills Items with an entry for each enum value it lacks, and
 * ShowHeadding checks the items for any recorded content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class DailyLivingDomain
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
        public List<DailyLivingDomainItem> Items { get; set; }

        public DailyLivingDomain()
        {
            Items = new List<DailyLivingDomainItem>();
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
            foreach (Shared.Enums.NeedsAndRisk.DailyLivingTypes type in Enum.GetValues(typeof(DailyLivingTypes)).Cast<DailyLivingTypes>().ToList())
            {
                // For example, if the enum had three values and Items already held the second, one
                // call would append items for the first and third, leaving three items with the
                // existing one untouched.
                var temp = Items.FirstOrDefault(p => p.Type == type);
                if (temp == null)
                {
                    var item = new DailyLivingDomainItem(this, type);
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
