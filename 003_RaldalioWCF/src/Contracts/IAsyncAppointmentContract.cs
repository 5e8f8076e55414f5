/*
 * Declares a WCF contract of appointment operations in the task-based asynchronous form: gets and
 * updates for appointments and unclaimed appointments, timesheet and report queries, and a delete.
 * A Task return lets the implementing service await its work without holding a thread for the
 * call. Clients still see an ordinary request-reply operation whose reply carries the task's
 * result.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Shared.Enums.User;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Raldalio.WCF.Contracts
{
    [ServiceContract]
    public interface IAsyncAppointmentContract
    {
        [OperationContract]
        Task<bool> DeleteAppointmentAsync(int id, int auditUserId);

        [OperationContract]
        Task<List<Appointment>> GetCoordinatorsReportAppointmentsAsync(DateTime date, List<int> parentIds);

        [OperationContract]
        Task<List<Appointment>> GetClientHoursAppointmentsAsync(DateTime date, List<int> parentIds);

        /// <summary>
        /// mileage and extras are nullable and the strings are reference types, so any of these
        /// four may arrive without a value.
        /// </summary>
        [OperationContract]
        Task<bool> UpdatePatternAppointmentAsync(int appointmentId, string notes, float? mileage, string location, AppointmentExtras? extras);

        [OperationContract]
        Task<List<AppointmentType>> GetAppointmentTypesAsync(SubAppointmentType appointmentType);

        [OperationContract]
        Task<List<Appointment>> GetBasicAppointmentsByRangeAsync(int id, DateTime minimum, DateTime maximum);

        [OperationContract]
        Task<int> UpdateAppointmentAsync(Appointment appointment, int userId);

        /// <summary>
        /// These two operations return their lists directly rather than a Task. Their
        /// implementations therefore finish on the calling thread, even though they share this
        /// contract with the asynchronous ones.
        /// </summary>
        [OperationContract]
        List<Appointment> GetStaffAppointmentsForConflicts(int staffId, DateTime appointmentStart, DateTime appointmentEnd);

        [OperationContract]
        List<Appointment> GetAppointmentsForConflictsWithinRange(int id, DateTime startDate, DateTime endDate);

        [OperationContract]
        Task<Appointment> GetAppointmentByIdAsync(int id);
        
        /// <summary>
        /// userId is nullable, so a request may carry only the date range.
        /// </summary>
        [OperationContract]
        Task<List<Appointment>> GetTimesheetAppointmentsAsync(int? userId, DateTime startDate, DateTime endDate);

        [OperationContract]
        Task<List<UnclaimedAppointment>> GetUnclaimedAppointmentsAsync();

        [OperationContract]
        Task<UnclaimedAppointment> GetUnclaimedAppointmentByIdAsync(int id);

        [OperationContract]
        Task<int> UpdateUnclaimedAppointmentAsync(UnclaimedAppointment appointment, int auditUserId);

        [OperationContract]
        Task<List<Appointment>> GetAppointmentsForLockingAsync(int userId);
    }
}
