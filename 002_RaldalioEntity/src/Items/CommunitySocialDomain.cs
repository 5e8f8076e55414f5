/*
 * Stores the community access and social participation part of one user's MyLife assessment:
 * strengths and outcomes text, participation fields, and items keyed by
 * CommunityAccessAndSocialParticipationType. SetInfo links the record to its MyLife and takes its
 * UserId. CreateItems adds any missing item, and ShowHeadding tells whether any item has content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class CommunitySocialDomain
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
        /// Neither this flag nor ParticipationStatus is set by any method in this class; SetInfo
        /// and CreateItems leave both untouched.
        /// </summary>
        [DataMember]
        public bool communityParticipation{ get; set; }

        [DataMember]
        public MyLifeCommunityParticipation ParticipationStatus { get; set; }

        [DataMember]
        public List<CommunitySocialDomainItem> Items { get; set; }

        public CommunitySocialDomain()
        {
            Items = new List<CommunitySocialDomainItem>();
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
            foreach (CommunityAccessAndSocialParticipationType type in Enum.GetValues(typeof(CommunityAccessAndSocialParticipationType)).Cast<CommunityAccessAndSocialParticipationType>().ToList())
            {
                // Checking for an existing item first means repeat calls add no duplicates. Items
                // already present keep their data, and only absent types are appended, in
                // Enum.GetValues order.
                var temp = Items.FirstOrDefault(p => p.Type == type);
                if (temp == null)
                {
                    var item = new CommunitySocialDomainItem(this, type);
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
