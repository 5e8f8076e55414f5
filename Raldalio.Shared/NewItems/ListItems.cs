using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.User;

namespace Raldalio.Shared.NewItems.ListItems
{
    /// <summary>
    /// A person named in a list row (coordinator, lead support worker); Id is null when none.
    /// </summary>
    [DataContract]
    public class NewSimpleItem
    {
        [DataMember]
        public int? Id { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }
    }

    [DataContract]
    public class NewRoleItem
    {
        [DataMember]
        public string Value { get; set; }
        [DataMember]
        public RoleType RoleType { get; set; }
        [DataMember]
        public int Rank { get; set; }
    }

    [DataContract]
    public class NewPhotoItem
    {
        [DataMember]
        public string FileName { get; set; }
        [DataMember]
        public string FilePath { get; set; }
    }

    [DataContract]
    public class NewProfileItem
    {
        [DataMember]
        public Gender Gender { get; set; }
        [DataMember]
        public DateTime DateOfBirth { get; set; }
    }

    /// <summary>
    /// Whether a client's MyLife plan holds a risk in each of its eight domains; all false for
    /// anyone who is not a client.
    /// </summary>
    [DataContract]
    public class NewClientRiskItem
    {
        public NewClientRiskItem()
        {
        }

        public NewClientRiskItem(bool choiceControlRisks, bool communitySocialRisks, bool culturalRelationshipsRisks, bool dailyLivingRisks,
            bool emotionalBehaviourRisks, bool employmentRisks, bool livingSituationRisks, bool physicalHealthRisks)
        {
            ChoiceControlRisks = choiceControlRisks;
            CommunitySocialRisks = communitySocialRisks;
            CulturalRelationshipsRisks = culturalRelationshipsRisks;
            DailyLivingRisks = dailyLivingRisks;
            EmotionalBehaviourRisks = emotionalBehaviourRisks;
            EmploymentRisks = employmentRisks;
            LivingSituationRisks = livingSituationRisks;
            PhysicalHealthRisks = physicalHealthRisks;
        }

        [DataMember]
        public bool ChoiceControlRisks { get; set; }
        [DataMember]
        public bool CommunitySocialRisks { get; set; }
        [DataMember]
        public bool CulturalRelationshipsRisks { get; set; }
        [DataMember]
        public bool DailyLivingRisks { get; set; }
        [DataMember]
        public bool EmotionalBehaviourRisks { get; set; }
        [DataMember]
        public bool EmploymentRisks { get; set; }
        [DataMember]
        public bool LivingSituationRisks { get; set; }
        [DataMember]
        public bool PhysicalHealthRisks { get; set; }
    }
}
