/*
 * Holds the employment and study part of one user's MyLife assessment: strengths and outcomes
 * text, studying and working flags with their statuses, and items for each EmploymentDomainType.
 * SetInfo attaches the MyLife and copies its UserId. CreateItems adds any item whose type is
 * absent, and ShowHeadding tells whether any item holds content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class EmploymentDomain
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
        /// The studying and working flags and their status values are plain data; no method in this
        /// class sets or reads them.
        /// </summary>
        [DataMember]
        public bool CurrentlyStudying { get; set; }

        [DataMember]
        public MyLifeStudyStatus StudyStatus { get; set; }

        [DataMember]
        public bool CurrentlyWorking { get; set; }

        [DataMember]
        public MyLifeEmploymentStatus EmploymentStatus { get; set; }

        [DataMember]
        public List<EmploymentDomainItem> Items { get; set; }

        public EmploymentDomain()
        {
            Items = new List<EmploymentDomainItem>();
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
            foreach (EmploymentDomainType type in Enum.GetValues(typeof(EmploymentDomainType)).Cast<EmploymentDomainType>().ToList())
            {
                // Only types with no matching item get a new one, so a second call adds nothing
                // and existing items keep their data; new items are appended in Enum.GetValues
                // order.
                var temp = Items.FirstOrDefault(p => p.Type == type);
                if (temp == null)
                {
                    var item = new EmploymentDomainItem(this, type);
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
