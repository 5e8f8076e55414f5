#region

using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Linq;
using Raldalio.Data.Maps;
using Raldalio.Data.Migrations;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;

#endregion

namespace Raldalio.Data;

/// <summary>
/// The DbConfigurationType attribute makes EF use MyConfiguration for this context without any
/// config-file entry. Every context type in the same app domain must resolve to the same
/// DbConfiguration, or EF throws when the second one loads.
/// </summary>
[DbConfigurationType(typeof(MyConfiguration))]
public class RaldalioDevDB : DbContext
{
    /// <summary>
    /// The parameterless constructor lets DbContext resolve the connection by convention, from a
    /// connection string named after this context type or its full name. Design-time tooling needs
    /// this constructor.
    /// </summary>
    public RaldalioDevDB()
    {
        // SetInitializer is static and keyed on the context type. Each new instance registers the
        // initializer again, but that has no extra effect, and the one in place when the model is
        // first used is the one that runs.
        Database.SetInitializer(new ModelChangedInitializer());
    }

    /// <summary>
    /// connectionString may be a name=... lookup or a full provider connection string. This
    /// constructor registers the same initializer as the parameterless one, so both paths build the
    /// model the same way.
    /// </summary>
    public RaldalioDevDB(string connectionString) : base(connectionString)
    {
        Database.SetInitializer(new ModelChangedInitializer());
    }

    protected override void OnModelCreating(DbModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        //LIST ALL CONFIGURATIONS BELOW!


        modelBuilder.Configurations.Add(new ExpenseMap());
        // Each map is added exactly once. Adding two configurations for the same entity type, or a
        // complex type and entity type for the same class, makes model building throw on first use
        // of the context.
        modelBuilder.Configurations.Add(new LogEntryEntityConfiguration());
        modelBuilder.Configurations.Add(new HazardAssessmentMap());
        modelBuilder.Configurations.Add(new HazardAssessmentQuestionsMap());
        modelBuilder.Configurations.Add(new HazardAssessmentAnswerMap());
        modelBuilder.Configurations.Add(new NoConsentMap());
        modelBuilder.Configurations.Add(new MediaConsentMap());
        modelBuilder.Configurations.Add(new RaldalioConsentMap());
        modelBuilder.Configurations.Add(new AlertMap());
        modelBuilder.Configurations.Add(new TaxiInfoMap());
        modelBuilder.Configurations.Add(new TaxiCompMap());
        modelBuilder.Configurations.Add(new AuditMap());
        modelBuilder.Configurations.Add(new AuditEditMap());
        modelBuilder.Configurations.Add(new GoalMap());
        modelBuilder.Configurations.Add(new UserMap());
        modelBuilder.Configurations.Add(new RoleMap());
        modelBuilder.Configurations.Add(new LoginMap());
        modelBuilder.Configurations.Add(new ExitsMap());
        modelBuilder.Configurations.Add(new HouseMap());
        modelBuilder.Configurations.Add(new ProfileMap());
        modelBuilder.Configurations.Add(new AddressMap());
        modelBuilder.Configurations.Add(new PhotoIdMap());
        modelBuilder.Configurations.Add(new RoutineMap());
        modelBuilder.Configurations.Add(new TrainingMap());
        modelBuilder.Configurations.Add(new DateRangeMap());
        modelBuilder.Configurations.Add(new GoalStepMap());
        modelBuilder.Configurations.Add(new NextOfKinMap());
        modelBuilder.Configurations.Add(new ActionPlanMap());
        modelBuilder.Configurations.Add(new DisabilityMap());
        modelBuilder.Configurations.Add(new TimePeriodMap());
        modelBuilder.Configurations.Add(new ContractorMap());
        modelBuilder.Configurations.Add(new SafetyPlanMap());
        modelBuilder.Configurations.Add(new AppointmentMap());
        modelBuilder.Configurations.Add(new ServiceTypeMap());
        modelBuilder.Configurations.Add(new ProgressNoteMap());
        modelBuilder.Configurations.Add(new HumanResourceMap());
        modelBuilder.Configurations.Add(new SILActionPlanMap());
        modelBuilder.Configurations.Add(new QUAVAVANActionPlanMap());
        modelBuilder.Configurations.Add(new AppointmentTypeMap());
        modelBuilder.Configurations.Add(new PrimaryDisabilityMap());
        modelBuilder.Configurations.Add(new ArchivedAppointmentMap());
        modelBuilder.Configurations.Add(new UnclaimedAppointmentMap());
        modelBuilder.Configurations.Add(new NeedsAndRiskAssessmentMap());

        // EF6 conventions are applied when the model is built, not in call order, so removing them
        // here still covers every map added above and below. A map that wants cascading delete on
        // a relationship has to ask for it explicitly with WillCascadeOnDelete(true).
        modelBuilder.Conventions.Remove<ManyToManyCascadeDeleteConvention>();
        // With both cascade conventions off, deleting a parent whose children are still in the
        // database fails on the foreign key. Callers must remove or reassign the dependent rows
        // first, or set the cascade in that relationship's map.
        modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>();

        // The permission maps come after the convention removals only for grouping. Order does not
        // change how they are applied.
        modelBuilder.Configurations.Add(new FormsPermissionsMap());
        modelBuilder.Configurations.Add(new AdministrationPermissionsMap());
        modelBuilder.Configurations.Add(new GeneralPermissionsMap());
        modelBuilder.Configurations.Add(new PersonalPlanPermissionsMap());
        modelBuilder.Configurations.Add(new RosterPermissionsMap());
        modelBuilder.Configurations.Add(new ServicesPlanPermissionsMap());
        modelBuilder.Configurations.Add(new UserPermissionsMap());
        modelBuilder.Configurations.Add(new DocumentsPermissionsMap());

        modelBuilder.Configurations.Add(new MobileMap());
        modelBuilder.Configurations.Add(new VersionMap());
        modelBuilder.Configurations.Add(new VersionChangeMap());
        modelBuilder.Configurations.Add(new PublicHolidayMap());

        modelBuilder.Configurations.Add(new ServiceLineMap());
        modelBuilder.Configurations.Add(new NASCMap());
        modelBuilder.Configurations.Add(new FunderMap());
        modelBuilder.Configurations.Add(new LimitMap());
        modelBuilder.Configurations.Add(new ServiceLineFundingMap());
        modelBuilder.Configurations.Add(new ServiceClaimMap());
        modelBuilder.Configurations.Add(new ServiceClaimBreakdownMap());
        modelBuilder.Configurations.Add(new ServiceDocumentMap());
        modelBuilder.Configurations.Add(new AdminPercentageMap());
        modelBuilder.Configurations.Add(new VisitorLogUserMap());

        modelBuilder.Configurations.Add(new TeamMap());
        modelBuilder.Configurations.Add(new TeamTypeMap());

        modelBuilder.Configurations.Add(new PropertyMap());
        modelBuilder.Configurations.Add(new PropertyHistoryMap());
        modelBuilder.Configurations.Add(new CarPropertyMap());
        modelBuilder.Configurations.Add(new KeysPropertyMap());
        modelBuilder.Configurations.Add(new LaptopPropertyMap());
        modelBuilder.Configurations.Add(new MobilePropertyMap());
        modelBuilder.Configurations.Add(new HopCardPropertyMap());
        modelBuilder.Configurations.Add(new DesktopPropertyMap());
        modelBuilder.Configurations.Add(new MobileNumberPropertyMap());
        modelBuilder.Configurations.Add(new PropertyServicesMap());
        modelBuilder.Configurations.Add(new PaymentInformationMap());

        modelBuilder.Configurations.Add(new ProcessedClaimHistoryMap());
        modelBuilder.Configurations.Add(new AdminClaimHistoryMap());
        modelBuilder.Configurations.Add(new DirectCrediteHistoryMap());
        modelBuilder.Configurations.Add(new DirectSupportClaimHistoryMap());
        modelBuilder.Configurations.Add(new QUAVAVANInvoiceHistoryMap());
        modelBuilder.Configurations.Add(new InvoiceHistoryMap());
        modelBuilder.Configurations.Add(new FFSInvoiceHistoryMap());
        modelBuilder.Configurations.Add(new EGLInvoiceHistoryMap());
        modelBuilder.Configurations.Add(new FinancialInformationMap());

        modelBuilder.Configurations.Add(new FormMap());
        modelBuilder.Configurations.Add(new CancelFormMap());
        modelBuilder.Configurations.Add(new LeaveFormMap());
        modelBuilder.Configurations.Add(new HazardReportFormMap());
        modelBuilder.Configurations.Add(new IncidentFormMap());
        modelBuilder.Configurations.Add(new EmployeeAccidentFormMap());
        modelBuilder.Configurations.Add(new ClientReviewFormMap());
        modelBuilder.Configurations.Add(new SupportWorkerNominationFormMap());
        modelBuilder.Configurations.Add(new ChangeOfDetailsFormMap());
        modelBuilder.Configurations.Add(new InductionInfoFormMap());
        modelBuilder.Configurations.Add(new HopCardRequestFormMap());
        modelBuilder.Configurations.Add(new BasicSkillsQuizFormMap());
        modelBuilder.Configurations.Add(new ExitInterviewFormMap());

        modelBuilder.Configurations.Add(new DocumentMap());
        modelBuilder.Configurations.Add(new HazardDocumentMap());
        modelBuilder.Configurations.Add(new UserDocumentMap());
        modelBuilder.Configurations.Add(new ClientReviewDocumentMap());
        modelBuilder.Configurations.Add(new EmployeeAccidentDocumentMap());
        modelBuilder.Configurations.Add(new ServiceDocumentDocumentMap());
        modelBuilder.Configurations.Add(new PoliciesDocumentMap());
        modelBuilder.Configurations.Add(new SigneeDocumentMap());
        modelBuilder.Configurations.Add(new ExpenseDocumentMap());
        modelBuilder.Configurations.Add(new StaffReviewDocumentMap());
        modelBuilder.Configurations.Add(new ServiceClaimDocumentMap());

        modelBuilder.Configurations.Add(new MyUserMap());
        modelBuilder.Configurations.Add(new MyLifeMap());

        modelBuilder.Configurations.Add(new DomainRiskMap());
        modelBuilder.Configurations.Add(new DomainSupportNeedsMap());
        modelBuilder.Configurations.Add(new ChoiceControlDomainMap());
        modelBuilder.Configurations.Add(new CommunitySocialDomainMap());
        modelBuilder.Configurations.Add(new CulturalRelationshipsDomainMap());
        modelBuilder.Configurations.Add(new DailyLivingDomainMap());
        modelBuilder.Configurations.Add(new EmotionalBehaviourWellbeingDomainMap());
        modelBuilder.Configurations.Add(new EmploymentDomainMap());
        modelBuilder.Configurations.Add(new LivingSituationDomainMap());
        modelBuilder.Configurations.Add(new PhysicalHealthDomainMap());
        modelBuilder.Configurations.Add(new DomainItemMap());
        modelBuilder.Configurations.Add(new ChoiceControlDomainItemMap());
        modelBuilder.Configurations.Add(new CommunitySocialDomainItemMap());
        modelBuilder.Configurations.Add(new CulturalRelationshipsDomainItemMap());
        modelBuilder.Configurations.Add(new DailyLivingDomainItemMap());
        modelBuilder.Configurations.Add(new EmotionalBehaviourWellbeingDomainItemMap());
        modelBuilder.Configurations.Add(new EmploymentDomainItemMap());
        modelBuilder.Configurations.Add(new LivingSituationDomainItemMap());
        modelBuilder.Configurations.Add(new PhysicalHealthDomainItemMap());

        modelBuilder.Configurations.Add(new ServiceAgreementBodyMap());
        modelBuilder.Configurations.Add(new ServiceAgreementBodyTemplateMap());
        modelBuilder.Configurations.Add(new ServiceAgreementTitleTemplateMap());
        modelBuilder.Configurations.Add(new ServiceAgreementMap());
        modelBuilder.Configurations.Add(new ServiceAgreementSigneeMap());

        modelBuilder.Configurations.Add(new AboutMeMap());
        modelBuilder.Configurations.Add(new EthnicitiesMap());
        modelBuilder.Configurations.Add(new LanguagesMap());

        modelBuilder.Configurations.Add(new StaffTrainingMap());
        modelBuilder.Configurations.Add(new HealthTrainingMap());
        modelBuilder.Configurations.Add(new FurtherTrainingMap());
        modelBuilder.Configurations.Add(new OtherTrainingMap());

        modelBuilder.Configurations.Add(new LeaveBalanceMap());
        modelBuilder.Configurations.Add(new LeaveAdjustmentMap());
        modelBuilder.Configurations.Add(new LeaveDateMap());

        modelBuilder.Configurations.Add(new InvoiceReportMap());
        modelBuilder.Configurations.Add(new FFSInvoiceReportLineMap());
        modelBuilder.Configurations.Add(new QUAVAVANInvoiceReportLineMap());
        modelBuilder.Configurations.Add(new FFSInvoiceReportLineAppointmentMap());
        modelBuilder.Configurations.Add(new QUAVAVANInvoiceReportLineClaimMap());
        modelBuilder.Configurations.Add(new EGLInvoiceReportLineMap());
        modelBuilder.Configurations.Add(new EGLInvoiceReportLineClaimMap());
        modelBuilder.Configurations.Add(new AdminClaimReportLineClaimMap());
        modelBuilder.Configurations.Add(new AdminClaimReportLineMap());
        modelBuilder.Configurations.Add(new SupportClaimReportLineClaimMap());
        modelBuilder.Configurations.Add(new SupportClaimReportLineMap());
        modelBuilder.Configurations.Add(new SupportClaimReportLineClaimAppointmentMap());
        modelBuilder.Configurations.Add(new SetupFeeReportLineMap());
        modelBuilder.Configurations.Add(new SetupFeeReportLineClaimMap());
        modelBuilder.Configurations.Add(new DirectCreditScheduleReportLineMap());
        modelBuilder.Configurations.Add(new DirectCreditScheduleReportLineClaimMap());

        // Set a default column type for bool properties to "BIT".
        modelBuilder.Properties()
            .Where(x => x.PropertyType == typeof(bool))
            .Configure(x => { x.HasColumnType("bit"); });
    }


    /// <summary>
    /// This only defers to the base validation. It is the hook for per-entity checks, and whatever
    /// it returns is what SaveChanges reports through DbEntityValidationException.
    /// </summary>
    protected override System.Data.Entity.Validation.DbEntityValidationResult ValidateEntity(
        System.Data.Entity.Infrastructure.DbEntityEntry entityEntry,
        System.Collections.Generic.IDictionary<object, object> items)
    {
        // Base validation covers data annotations and the maps' IsRequired and HasMaxLength rules.
        // It runs only for Added and Modified entries, and only while ValidateOnSaveEnabled is
        // true.
        return base.ValidateEntity(entityEntry, items);
    }

    /// <summary>
    /// This rethrows validation failures with every message flattened into the exception text, so a
    /// log line alone shows which rule failed. Other exception types, such as DbUpdateException
    /// from MySQL, pass through unchanged.
    /// </summary>
    public override int SaveChanges()
    {
        try
        {
            // Validation runs before any SQL is sent, so on a validation failure nothing has been
            // written and the tracked entries keep their pending state.
            return base.SaveChanges();
        }
        catch (System.Data.Entity.Validation.DbEntityValidationException ex)
        {
            // EntityValidationErrors holds one result per invalid entity, each with one or more
            // property errors. SelectMany gives one flat list. For example, two entities with one
            // and two errors give three messages.
            var errorMessages = ex.EntityValidationErrors
                .SelectMany(x => x.ValidationErrors)
                .Select(x => x.ErrorMessage);

            // Joined with "; " the result reads like "A is required; B too long". If the sequence
            // were empty the joined text would also be empty, and the message would end with the
            // label alone.
            var fullErrorMessage = string.Join("; ", errorMessages);

            // The original errors collection is passed on so callers can still inspect the
            // individual property errors. Only the message gets the flattened text, and the
            // original exception is not attached as the inner exception.
            throw new System.Data.Entity.Validation.DbEntityValidationException(
                ex.Message + " The validation errors are: " + fullErrorMessage,
                ex.EntityValidationErrors);
        }
    }


    #region "DBSet Forms"

    /// <summary>
    /// FormsEntity is the set for the form base type. If the specific forms inherit from it through
    /// FormMap, querying Forms returns every subtype, and the typed sets below narrow to one kind.
    /// </summary>
    public DbSet<FormsEntity> Forms { get; set; }
    public DbSet<IncidentFormEntity> IncidentForms { get; set; }
    public DbSet<LeaveFormEntity> LeaveForms { get; set; }
    public DbSet<HazardReportFormEntity> HazardReportForms { get; set; }
    public DbSet<ClientReviewFormEntity> ClientReviewForms { get; set; }
    public DbSet<EmployeeAccidentFormEntity> EmployeeAccidentForms { get; set; }
    public DbSet<SupportWorkerNominationFormEntity> SupportWorkerNominationForms { get; set; }
    public DbSet<ChangeOfDetailsFormEntity> ChangeOfDetailsForms { get; set; }
    public DbSet<InductionInfoFormEntity> InductionInfoForms { get; set; }
    public DbSet<HopCardRequestFormEntity> HopCardRequestForms { get; set; }
    public DbSet<BasicSkillsQuizFormEntity> BasicSkillsQuizForms { get; set; }
    public DbSet<ExitInterviewFormEntity> ExitInterviewForms { get; set; }

    #endregion


    #region "DBSet Logs"

    public DbSet<LogEntryEntity> LogEntries { get; set; }
    public DbSet<VisitorLogUserEntity> VisitorLogUsers { get; set; }

    #endregion

    #region "DBSet Claims"

    public DbSet<ServiceClaimEntity> ServiceClaims { get; set; }
    public DbSet<ServiceLineFundingEntity> ServiceFunding { get; set; }

    #endregion

    #region "DBSet Audits"

    public DbSet<AuditEntity> Audits { get; set; }
    public DbSet<AuditEditEntity> AuditEdits { get; set; }

    #endregion

    #region "DBSet Alerts"

    public DbSet<AlertEntity> Alerts { get; set; }

    #endregion

    #region "DBSet Taxi Bookings"

    /// <summary>
    /// Logins is grouped under taxi bookings here, but it is mapped by LoginMap like any other set.
    /// Which region a set sits in has no effect on the model.
    /// </summary>
    public DbSet<LoginEntity> Logins { get; set; }

    #endregion

    #region DBSet Cancellations

    public DbSet<CancelFormEntity> CancelForms { get; set; }

    #endregion

    #region "DBSet employee"

    public DbSet<GoalEntity> Goals { get; set; }
    public DbSet<ExitEntity> Exits { get; set; }
    public DbSet<UserEntity> Users { get; set; }
    public DbSet<RoleEntity> Roles { get; set; }
    public DbSet<HouseEntity> Houses { get; set; }

    #endregion

    #region "DBSet Profile"

    public DbSet<ProfileEntity> Profiles { get; set; }
    public DbSet<RoutineEntity> Routines { get; set; }
    public DbSet<ExpenseEntity> Expenses { get; set; }
    public DbSet<TrainingEntity> Training { get; set; }
    public DbSet<AddressEntity> Addresses { get; set; }
    public DbSet<GoalStepEntity> GoalSteps { get; set; }
    public DbSet<ProgressNoteEntity> Notes { get; set; }

    public DbSet<NextOfKinEntity> NextOfKin { get; set; }

    public DbSet<DateRangeEntity> DateRanges { get; set; }
    public DbSet<SafetyPlanEntity> SafetyPlans { get; set; }
    public DbSet<ContractorEntity> Contractors { get; set; }

    #endregion

    #region "DBSet Action Plan"

    public DbSet<ActionPlanEntity> ActionPlans { get; set; }
    public DbSet<TimePeriodEntity> TimePeriods { get; set; }
    public DbSet<DisabilityEntity> Disabilities { get; set; }

    #endregion

    #region "DBSet Roster"

    public DbSet<ServiceTypeEntity> ServiceTypes { get; set; }
    public DbSet<AppointmentEntity> Appointments { get; set; }
    /// <summary>
    /// StaffReviewEntity and AppointmentColorEntity are also exposed without a matching map in
    /// OnModelCreating, so they follow the default conventions.
    /// </summary>
    public DbSet<StaffReviewEntity> StaffReviews { get; set; }
    public DbSet<HumanResourceEntity> HumanResources { get; set; }
    public DbSet<DisabilityTypeEntity> DisabilityTypes { get; set; }
    public DbSet<AppointmentTypeEntity> AppointmentTypes { get; set; }
    public DbSet<AppointmentColorEntity> AppointmentColors { get; set; }
    public DbSet<PrimaryDisabilityEntity> PrimaryDisabilities { get; set; }
    /// <summary>
    /// The property name is spelled ArcivedAppointments. With EF6 default conventions the table
    /// name comes from the entity type or its map, not from this property, and callers refer to it
    /// by this exact name.
    /// </summary>
    public DbSet<ArchivedAppointmentEntity> ArcivedAppointments { get; set; }
    public DbSet<UnclaimedAppointmentEntity> UnclaimedAppointments { get; set; }
    public DbSet<NeedsAndRiskAssessmentEntity> NeedsAndRiskAssessments { get; set; }

    #endregion

    #region "DBSet permissions"

    public DbSet<FormsPermissionsEntity> FormPermissions { get; set; }
    public DbSet<AdministrationPermissionsEntity> AdminPermissions { get; set; }
    public DbSet<DocumentsPermissionsEntity> DocumentPermissions { get; set; }
    public DbSet<RosterPermissionsEntity> RosterPermissions { get; set; }
    public DbSet<GeneralPermissionsEntity> GeneralPermissions { get; set; }
    public DbSet<PersonalPlanPermissionsEntity> PersonalPlanPermissions { get; set; }
    /// <summary>
    /// This set is typed ServicesPermissionsEntity, while the map added is
    /// ServicesPlanPermissionsMap. Which entity that map configures is decided inside the map, not
    /// here.
    /// </summary>
    public DbSet<ServicesPermissionsEntity> ServicesPermissions { get; set; }
    public DbSet<UserPermissionsEntity> UserPermissions { get; set; }

    #endregion

    #region "public holidays"

    public DbSet<PublicHolidayEntity> PublicHolidays { get; set; }

    #endregion

    #region "DevBDBContext"

    public DbSet<MobileEntity> Mobiles { get; set; }
    public DbSet<VersionEntity> Versions { get; set; }
    public DbSet<VersionChangeEntity> VersionChanges { get; set; }

    #endregion

    #region "life domains"

    public DbSet<MyLifeEntity> MyLife { get; set; }
    public DbSet<DomainRiskEntity> DomainRisk { get; set; }
    public DbSet<UserRiskEntity> UserRisks { get; set; }
    public DbSet<DomainSupportNeedsEntity> DomainSupportNeeds { get; set; }
    public DbSet<ChoiceControlDomainEntity> ChoiceControlDomain { get; set; }
    public DbSet<CommunitySocialDomainEntity> CommunitySocialDomain { get; set; }
    public DbSet<CulturalRelationshipsDomainEntity> CulturalRelationshipsDomain { get; set; }
    public DbSet<DailyLivingDomainEntity> DailyLivingDomain { get; set; }
    public DbSet<EmotionalBehaviourWellbeingDomainEntity> EmotionalBehaviourWellbeingDomain { get; set; }
    public DbSet<EmploymentDomainEntity> EmploymentDomain { get; set; }
    public DbSet<LivingSituationDomainEntity> LivingSituationDomain { get; set; }
    public DbSet<PhysicalHealthDomainEntity> PhysicalHealthDomain { get; set; }
    public DbSet<DomainItemEntity> DomainItem { get; set; }
    public DbSet<ChoiceControlDomainItemEntity> ChoiceControlDomainItem { get; set; }
    public DbSet<CommunitySocialDomainItemEntity> CommunitySocialDomainItem { get; set; }
    public DbSet<CulturalRelationshipsDomainItemEntity> CulturalRelationshipsDomainItem { get; set; }
    public DbSet<DailyLivingDomainItemEntity> DailyLivingDomainItem { get; set; }
    public DbSet<EmotionalBehaviourWellbeingDomainItemEntity> EmotionalBehaviourWellbeingDomainItem { get; set; }
    public DbSet<EmploymentDomainItemEntity> EmploymentDomainItem { get; set; }
    public DbSet<LivingSituationDomainItemEntity> LivingSituationDomainItem { get; set; }
    public DbSet<PhysicalHealthDomainItemEntity> PhysicalHealthDomainItem { get; set; }

    #endregion

    #region "service line"

    public DbSet<ServiceLineEntity> ServiceLines { get; set; }
    public DbSet<ServiceDocumentEntity> ServiceDocuments { get; set; }
    public DbSet<NASCEntity> NASCs { get; set; }
    public DbSet<FunderEntity> Funders { get; set; }
    public DbSet<LimitEntity> Limits { get; set; }
    /// <summary>
    /// PayrollCodeEntity has a set but no map added above, so its table and columns come from EF
    /// conventions and data annotations alone.
    /// </summary>
    public DbSet<PayrollCodeEntity> PayrollCodes { get; set; }
    public DbSet<ServiceClaimBreakdownEntity> ServiceClaimBreakdowns { get; set; }
    public DbSet<AdminPercentageEntity> AdminPercentages { get; set; }

    #endregion


    #region "team"

    public DbSet<TeamEntity> Teams { get; set; }
    public DbSet<TeamTypeEntity> TeamTypes { get; set; }

    #endregion

    #region "Property"

    public DbSet<PropertyEntity> Property { get; set; }
    public DbSet<PropertyHistoryEntity> PropertyHistory { get; set; }
    public DbSet<PropertyServicesEntity> PropertyService { get; set; }
    public DbSet<PaymentInformationEntity> PaymentInformation { get; set; }

    #endregion

    #region "Invoice history and RS"

    public DbSet<ProcessedClaimsHistoryEntity> ProcessClaimHistory { get; set; }
    public DbSet<AdminClaimHistoryEntity> AdminInvoiceHistory { get; set; }
    public DbSet<DirectCreditHistoryEntity> DirectCreditHistory { get; set; }
    public DbSet<QUAVAVANInvoiceHistoryEntity> QUAVAVANInvoiceHistory { get; set; }
    public DbSet<FFSInvoiceHistoryEntity> FFSInvoiceHistory { get; set; }
    public DbSet<InvoiceHistoryEntity> InvoiceHistory { get; set; }
    public DbSet<EGLInvoiceHistoryEntity> EGLHistory { get; set; }
    public DbSet<FinancialInformationEntity> FinancialInformation { get; set; }
    public DbSet<DirectSupportClaimHistoryEntity> DirectSupportClaimHistory { get; set; }


    #endregion

    #region "documents"

    public DbSet<DocumentEntity> Documents { get; set; }
    public DbSet<SigneeDocumentEntity> Signatures { get; set; }

    #endregion

    #region "MyLife"

    public DbSet<MyUserEntity> MyUsers { get; set; }
    public DbSet<ServiceAgreementEntity> ServiceAgreements { get; set; }
    public DbSet<ServiceAgreementBodyTemplateEntity> ServiceAgreementBodyTemplates { get; set; }
    public DbSet<ServiceAgreementTitleTemplateEntity> ServiceAgreementTitleTemplates { get; set; }
    public DbSet<ServiceAgreementBodyEntity> ServiceAgreementBody { get; set; }
    public DbSet<ServiceAgreementSigneeEntity> ServiceAgreementSignees { get; set; }

    #endregion

    #region "About me"

    /// <summary>
    /// The entity type is named AboutMeEntitiy, and it is referenced by that exact spelling.
    /// </summary>
    public DbSet<AboutMeEntitiy> AboutMe { get; set; }
    public DbSet<EthnicityEntity> Ethnicities { get; set; }
    public DbSet<LanguageEntity> Languages { get; set; }

    #endregion

    #region "Taxi"

    public DbSet<TaxiCompanyEntity> TaxiCompany { get; set; }
    public DbSet<TaxiInformationEntity> TaxiInformation { get; set; }

    #endregion

    #region "staff training"

    public DbSet<StaffTrainingEntity> StaffTraining { get; set; }
    public DbSet<OtherTrainingEntity> OtherTraining { get; set; }
    public DbSet<HealthTrainingEntity> HealthTraining { get; set; }
    public DbSet<FurtherTrainingEntity> FurtherTraining { get; set; }

    #endregion

    #region "Hazard Assessment"

    public DbSet<HazardAssessmentEntity> HazardAssessments { get; set; }
    public DbSet<HazardAssessmentQuestionEntity> HazardAssessmentQuestions { get; set; }
    public DbSet<HazardAssessmentAnswerEntity> HazardAssessmentAnswers { get; set; }

    #endregion

    #region "Consent"

    public DbSet<NoConsentEntity> NoConsents { get; set; }
    public DbSet<MediaConsentEntity> MediaConsents { get; set; }
    public DbSet<RaldalioConsentEntity> RaldalioConsents { get; set; }

    #endregion

    #region "database"

    public DbSet<LeaveBalanceEntity> LeaveBalances { get; set; }
    public DbSet<LeaveDateEntity> LeaveDates { get; set; }
    public DbSet<LeaveAdjustmentEntity> LeaveAdjustments { get; set; }

    #endregion

    #region "Reporting"

    public DbSet<InvoiceReportEntity> InvoiceReports { get; set; }

    public DbSet<FFSInvoiceReportLineEntity> FFSInvoiceReportLines { get; set; }
    public DbSet<FFSInvoiceReportLineAppointmentEntity> FFSInvoiceLineAppointments { get; set; }

    public DbSet<QUAVAVANInvoiceReportLineEntity> QUAVAVANInvoiceReportLines { get; set; }
    public DbSet<QUAVAVANInvoiceReportLineClaimEntity> QUAVAVANInvoiceLineClaims { get; set; }

    public DbSet<EGLInvoiceReportLineEntity> EGLInvoiceReportLines { get; set; }
    public DbSet<EGLInvoiceReportLineClaimEntity> EGLInvoiceReportLineClaims { get; set; }

    public DbSet<AdminClaimReportLineEntity> AdminClaimsReportLines { get; set; }
    public DbSet<AdminClaimReportLineClaimEntity> AdminClaimsReportLineClaims { get; set; }

    public DbSet<SupportClaimReportLineEntity> SupportClaimsReportLines { get; set; }
    public DbSet<SupportClaimReportLineClaimEntity> SupportClaimsReportLineClaims { get; set; }
    public DbSet<SupportClaimReportLineClaimAppointmentEntity> SupportClaimsReportLineClaimAppointments { get; set; }

    public DbSet<DirectCreditScheduleReportLineClaimEntity> DirectCreditScheduleReportLineClaims { get; set; }
    /// <summary>
    /// This set name starts with a lower-case letter, unlike its neighbours. Callers and any code
    /// that reflects over set names have to use this exact casing.
    /// </summary>
    public DbSet<DirectCreditScheduleReportLineEntity> directCreditScheduleReportLines { get; set; }

    public DbSet<SetupFeeReportLineEntity> SetupFeeReportLines { get; set; }
    public DbSet<SetupFeeReportLineClaimEntity> SetupFeeReportLineClaims { get; set; }

    #endregion
}
