/*
 * Declares the WCF lookup operations for reference data used across the system: time periods
 * derived from a date, public holidays, roles, disabilities, funders, NASCs, version records and
 * audits. The date-based calls take a DateTime and return the matching TimePeriod or week number.
 * The version calls pick a record either by VersionType or by versionId and move it through
 * increment and publish steps. Unlike the other contracts, this one sets an explicit XML namespace
 * and leaves SessionMode at its default.
 */
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.General;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using Version = Raldalio.Entity.Items.Version;

namespace Raldalio.WCF.Contracts
{
    /// <summary>
    /// The Namespace qualifies the contract's WSDL and message elements, so changing it breaks
    /// clients generated against the current metadata. SessionMode is not set, so WCF's default of
    /// Allowed applies.
    /// </summary>
    [ServiceContract(Namespace = "https://Raldalio.example/RaldalioRelease/Services")]
    public interface ILookupContract
    {
        [OperationContract]
        int UpdateVersion(Version version);

        [OperationContract]
        TimePeriod GetFortnightPeriod(DateTime date);

        [OperationContract]
        List<Audit> GetAudits();

        [OperationContract]
        void UpdateDateRange(DateRange dateRange, int auditUserId);

        [OperationContract]
        int AddTimePeriods(int monthsToAdd);

        [OperationContract]
        List<StatsSupportHours> GetSupportHoursStats(List<StatsSupportHours> stats);

        [OperationContract]
        List<PublicHolidayDate> GetPublicHolidayDates(DateTime minimum, DateTime maximum);

        [OperationContract]
        List<PublicHoliday> GetPublicHolidays();

        [OperationContract]
        int AddPublicHoliday(PublicHoliday publicHoliday);

        [OperationContract]
        int UpdateRole(Role role);

        [OperationContract]
        bool EditRoles(List<Role> roles);

        [OperationContract]
        Role GetRole(int id);

        [OperationContract]
        List<Role> GetRoles();

        [OperationContract]
        List<Role> GetRolesByType(RoleType type);

        [OperationContract]
        List<Disability> GetDisabilityByUser(int id);

        [OperationContract]
        List<Disability> GetDisabilities();

        [OperationContract]
        List<DisabilityType> GetDisabilityTypes();

        [OperationContract]
        DisabilityType GetDisabilityType(int typeId);

        [OperationContract]
        TimePeriod GetCurrentPeriod(DateTime date);

        [OperationContract]
        int GetCurrentWeekOfPeriod(DateTime date);

        /// <summary>
        /// This is the only period call here that returns an array, not a List; its length is set
        /// by the implementation, not by the contract.
        /// </summary>
        [OperationContract]
        TimePeriod[] GetFourWeekPeriodInWeeks(DateTime date);

        [OperationContract]
        List<TimePeriod> GetPeriods();

        [OperationContract]
        TimePeriod GetTimePeriod(DateTime date);

        [OperationContract]
        DateRange GetRolloverDates();

        [OperationContract]
        DateRange GetDateRange(DateRangeType dateRangeType);

        [OperationContract]
        bool UpdateDisabilities(List<Disability> disabilities);

        [OperationContract]
        bool AddDisability(Disability disability);
  
        [OperationContract]
        DisabilityType AddDisabilityType(DisabilityType type);

        [OperationContract]
        int AddVersion(Version version);

        [OperationContract]
        List<Version> GetAllVersions();

        [OperationContract]
        Version GetVersion(VersionType type);

        /// <summary>
        /// IncrementBuild selects its record by VersionType and returns nothing, whereas the
        /// Increment and Publish calls below select by versionId and return a Version.
        /// </summary>
        [OperationContract]
        void IncrementBuild(VersionType type);

        [OperationContract]
        Version IncrementMajor(int versionId);

        [OperationContract]
        Version IncrementMinor(int versionId);

        [OperationContract]
        Version IncrementRevision(int versionId);

        [OperationContract]
        Version PublishBuild(int versionId);

        [OperationContract]
        List<Version> GetAllVersionsByType(VersionType type);

        [OperationContract]
        int UpdateVersionChange(VersionChange versionChange);

        [OperationContract]
        int AddNASC(NASC nasc);

        [OperationContract]
        int AddFunder(Funder funder);

        [OperationContract]
        List<NASC> GetNASCs();

        [OperationContract]
        List<Funder> GetFunders();

        [OperationContract]
        List<TimePeriod> GetTimePeriods();

        /// <summary>
        /// The argument is an enum, and enum members are serialized by name, so a member added on
        /// one side cannot be read by a peer built against the older contract.
        /// </summary>
        [OperationContract]
        void SetEnvironment(DevelopmentEnvironment developmentEnvironment);
    }
}
