/*
 * Keeps the cultural and relationships part of one user's MyLife assessment: strengths and
 * outcomes text, a family-involvement flag, and items for each CulturalAndRelationshipsType.
 * SetInfo attaches the MyLife and copies its UserId. CreateItems adds missing items, and
 * ShowHeadding decides whether any item carries content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class CulturalRelationshipsDomain
    {
        [DataMember]
        public MyLife MyLife { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public string Strengths { get; set; }

        [DataMember]
        public string Outcomes { get; set; }

        /// <summary>
        /// Not set by any method in this class.
        /// </summary>
        [DataMember]
        public bool InvolvedWithFamliy { get; set; }

        [DataMember]
        public List<CulturalRelationshipsDomainItem> Items { get; set; }

        public CulturalRelationshipsDomain()
        {
            Items = new List<CulturalRelationshipsDomainItem>();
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
            foreach (CulturalAndRelationshipsType type in Enum.GetValues(typeof(CulturalAndRelationshipsType)).Cast<CulturalAndRelationshipsType>().ToList())
            {
                var temp = Items.FirstOrDefault(p => p.Type == type);
                if (temp == null)
                {
                    var item = new CulturalRelationshipsDomainItem(this, type);
                    Items.Add(item);
                }
            }
        }

        public bool ShowHeadding()
        {
            foreach (var item in Items)
            {
                // Returns true at the first item whose Background has non-whitespace text or whose
                // SupportNeeds or Risks list is non-empty. A Background of only spaces counts as
                // empty, and an empty Items list gives false.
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
