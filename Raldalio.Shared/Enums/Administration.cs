using System;

namespace Raldalio.Shared.Enums.Administration
{
    public enum AllocationType
    {
        None = 0
    }

    public enum DateRangeType
    {
        Go = 0,
        // value 1 is the payroll lock range
        Payroll = 1,
        MaintenanceMode = 2
    }

    public enum FinancialInformationType
    {
        None = 0
    }

    public enum LimitType
    {
        None = 0
    }

    public enum PayrollCodeType
    {
        None = 0,
        TravelCosts = 1,
        ZeroPayAllowance = 2
    }

    public enum PublicHolidayType
    {
        General = 0,
        Anniversary = 1,
        RegionalSpecial = 2,
        NewYearsDay = 3,
        NewYear = NewYearsDay,
        DayAfterNewYearsDay = 4,
        AfterNewYearsDay = DayAfterNewYearsDay,
        Waitangi = 5,
        WaitangiDay = Waitangi,
        GoodFriday = 6,
        EasterMonday = 7,
        Anzac = 8,
        AnzacDay = Anzac,
        QueensBirthday = 9,
        ChristmasDayOld = 10,
        Christmas = ChristmasDayOld,
        BoxingDay = 11,
        Boxing = BoxingDay,
        LabourDay = 12,
        AucklandAnniversary = 13,
        CSAnniversary = 14,
        CanterburySouthAnniversary = CSAnniversary,
        CanterburyAnniversary = 15,
        ChathamIslandsAnniversary = 16,
        HawkesBayAnniversary = 17,
        MarlboroughAnniversary = 18,
        NelsonAnniversary = 19,
        OtagoAnniversary = 20,
        SouthlandAnniversary = 21,
        TaranakiAnniversary = 22,
        WellingtonAnniversary = 23,
        WestlandAnniversary = 24,
        Custom = 25
    }

    [Flags]
    public enum RoleType
    {
        None = 0,
        Unassigned = None,
        // a service user is a client
        Client = 1 << 0,
        User = Client,
        Staff = 1 << 1,
        Employee = Staff,
        Worker = Staff,
        Coordinator = 1 << 2,
        Coordinators = Coordinator,
        Manager = 1 << 3,
        Administrator = 1 << 4,
        SysAdministrator = 1 << 5,
        SystemAdministrator = SysAdministrator,
        SuperAdministrator = SysAdministrator,
        Root = 1 << 6,
        System = 1 << 7,
        Inactive = 1 << 8,
        InactiveEmployee = Inactive,
        Archived = 1 << 9,
        Deleted = 1 << 10,
        NextOfKin = 1 << 11,
        FamilyMember = NextOfKin,
        Caregiver = 1 << 12,
        Carer = Caregiver,
        Consultant = 1 << 13,
        Contractor = 1 << 14,
        ContractAgency = 1 << 15,
        SupportWorker = 1 << 16,
        AssistanceWorkers = 1 << 17,
        ChildStaff = 1 << 18,
        CounsellingPsychSocialStaff = 1 << 19,
        CustomStaff = 1 << 20,
        Financial = 1 << 21,
        HumanResources = 1 << 22,
        ServiceLineCoordinator = 1 << 23,
        SLFCoordinator = ServiceLineCoordinator,
        ProviderUser = 1 << 24,
        ContractKPI = 1 << 25,
        Resident = 1 << 26,
        TPSSocialClient = 1 << 27,
        VE = 1 << 28,
        ExcludeFromLeave = 1 << 29,
        UserNoCoordinator = 1 << 30
    }
}
