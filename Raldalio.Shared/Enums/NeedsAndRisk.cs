namespace Raldalio.Shared.Enums.NeedsAndRisk
{
    // The members of the *Type enums below are the items of each domain (one DomainItem
    // is created per member); none is named in the code apart from Maori. General stands for the
    // whole domain, so that an item's Type has a member to be sent as.
    public enum ChoiceAndControlType
    {
        General = 0
    }

    public enum CommunityAccessAndSocialParticipationType
    {
        General = 0
    }

    public enum CulturalAndRelationshipsType
    {
        Maori = 0
    }

    public enum DailyLivingTypes
    {
        General = 0
    }

    public enum DomainType
    {
        EmotionalBehaviourWellbeing = 0,
        EmploymentDomain = 1,
        LivingSituationDomain = 2,
        PhysicalHealth = 3,
        ChoiceControl = 4,
        CommunitySocial = 5,
        CulturalRelationships = 6,
        DailyLiving = 7
    }

    public enum EmotionalBehaviourWellbeingType
    {
        General = 0
    }

    public enum EmploymentDomainType
    {
        General = 0
    }

    public enum LevelOfSupport
    {
        None = 0
    }

    public enum LivingSituationType
    {
        General = 0
    }

    public enum MyLifeCommunityParticipation
    {
        None = 0
    }

    public enum MyLifeEmploymentStatus
    {
        None = 0
    }

    public enum MyLifeStudyStatus
    {
        None = 0
    }

    public enum PhysicalHealthType
    {
        General = 0
    }

    public enum RiskProbability
    {
        None = 0
    }

    public enum RiskSeverity
    {
        None = 0
    }

    public enum TypeOfSupport
    {
        None = 0
    }
}
