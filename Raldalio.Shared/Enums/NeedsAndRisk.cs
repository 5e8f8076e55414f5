namespace Raldalio.Shared.Enums.NeedsAndRisk
{
    // The members of the *Type enums below are the items of each domain (one DomainItem
    // is created per member); none is named in the code apart from Maori.
    public enum ChoiceAndControlType
    {
    }

    public enum CommunityAccessAndSocialParticipationType
    {
    }

    public enum CulturalAndRelationshipsType
    {
        Maori = 0
    }

    public enum DailyLivingTypes
    {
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
    }

    public enum EmploymentDomainType
    {
    }

    public enum LevelOfSupport
    {
        None = 0
    }

    public enum LivingSituationType
    {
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
