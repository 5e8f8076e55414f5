namespace Raldalio.Shared.Enums.General
{
    public enum AlertType
    {
        Both = 0
    }

    public enum AuditObject
    {
        AccountInformation,
        ActionPlan,
        Address,
        AdminModifyStaff,
        AdminPercentage,
        Appointment,
        AppointmentColor,
        AppointmentType,
        CancelForm,
        Case,
        ChoiceControlDomainItem,
        Claims,
        ClientReview,
        Clients,
        CommunitySocialDomainItem,
        Contractor,
        CulturalRelationshipsDomainItem,
        DailyLivingDomainItem,
        DateRange,
        Document,
        DomainRisk,
        DomainSupportNeeds,
        EmotionalBehaviourWellbeingDomainItem,
        EmploymentDomainItem,
        Ethnicity,
        Exits,
        Expense,
        FinancialInformation,
        Form,
        Goal,
        GoalStep,
        Hazard,
        Hazards = Hazard,
        HumanResources,
        LeaveAdjustment,
        Limit,
        LivingSituationDomainItem,
        MediaConsent,
        MyLife,
        MyUser,
        NextOfKin,
        NoConsent,
        PaymentInformation,
        PayrollCode,
        PhysicalHealthDomainItem,
        Policies,
        Profile,
        Progress_Note,
        Property,
        RaldalioConsent,
        SafetyPlan,
        Service,
        ServiceAgreement,
        ServiceAgreementBodyTemplate,
        ServiceAgreementBodyTitleTemplate,
        ServiceAgreementSigneeSignature,
        ServiceDocument,
        ServiceDocumentFunding,
        ServiceFunding,
        ServiceLine,
        ServiceType,
        Signee,
        Staff,
        TaxiCompany,
        Team,
        TeamTypes,
        UnclaimedAppointment,
        User,
        UserLanguage,
        UserTaxi,
        UserTraining,
        utblAssessmentHazards
    }

    public enum AuditType
    {
        Add = 0,
        Added = Add,
        Create = Add,
        Creation = Add,
        Insert = Add,
        New = Add,
        Update = 1,
        Updated = Update,
        Edit = Update,
        Modify = Update,
        Modified = Update,
        Modification = Update,
        Delete = 2,
        ErrorDelete = 3,
        FailedDelete = ErrorDelete,
        UnableToDeleteRecord = ErrorDelete,
        InsertOrUpdate = 4,
        Terminate = 5
    }

    public enum DevelopmentEnvironment
    {
        Local = 0,
        Test = 1,
        Formal = 2,
        Beta = 3
    }

    public enum FileCategory
    {
        None = 0,
        SIGIDocuments = 1,
        Claim = 2
    }

    public enum FileType
    {
        File = 0
    }

    public enum PoliceCheckStatus
    {
        None = 0
    }

    public enum PropertyType
    {
        Car = 0,
        Key = 1,
        HopCard = 2,
        Desktop = 3,
        MoblieNumber = 4,
        Mobile = 5,
        Laptop = 6
    }

    public enum RoutineDayOfWeek
    {
        None = 0
    }

    public enum VersionType
    {
        None = 0
    }
}
