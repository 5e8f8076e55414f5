/*
 * Records the emotional, behaviour and wellbeing part of one user's MyLife assessment as strengths
 * and outcomes text plus one item per EmotionalBehaviourWellbeingType. SetInfo takes the text and
 * the MyLife link, copying its UserId. CreateItems adds an item for every type still missing, and
 * ShowHeadding reports whether any item has content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class EmotionalBehaviourWellbeingDomain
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
        public List<EmotionalBehaviourWellbeingDomainItem> Items { get; set; }

        public EmotionalBehaviourWellbeingDomain()
        {
            // Items starts as an empty list, so CreateItems and ShowHeadding can run before
            // anything is added; with no items ShowHeadding returns false.
            Items = new List<EmotionalBehaviourWellbeingDomainItem>();
        }

        public void SetInfo(string strenght, string outcome, MyLife life)
        {
            Strengths = strenght;
            Outcomes = outcome;

            MyLife = life;
            // UserId holds the value MyLife had at this moment, and life must be non-null or this
            // read throws.
            UserId = MyLife.UserId;
        }

        public void CreateItems()
        {
            foreach (EmotionalBehaviourWellbeingType type in Enum.GetValues(typeof(EmotionalBehaviourWellbeingType)).Cast<EmotionalBehaviourWellbeingType>().ToList())
            {
                var temp = Items.FirstOrDefault(p => p.Type == type);
                if (temp == null)
                {
                    var item = new EmotionalBehaviourWellbeingDomainItem(this, type);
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
