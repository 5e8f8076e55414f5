/*
 * Declares the WCF contract for lookup queries: rollover dates, date ranges by type, time periods,
 * roles by role type, and public holiday dates.
 */
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Raldalio.WCF.Contracts
{
    [ServiceContractAttribute]
    public interface IAsyncLookupContract
    {
        [OperationContract]
        Task<DateRange> GetRolloverDatesAsync();
        [OperationContract]
        Task<DateRange> GetDateRangeAsync(DateRangeType dateRangeType);
        [OperationContract]
        Task<List<TimePeriod>> GetTimePeriodsAsync();
        [OperationContract]
        Task<List<Role>> GetRolesByTypeAsync(RoleType roleType);
        /// <summary>
        /// Only this lookup takes a caller-chosen window, given as a start date and an end date.
        /// </summary>
        [OperationContract]
        Task<List<PublicHolidayDate>> GetPublicHolidayDatesAsync(DateTime startDate, DateTime endDate);
    }
}
