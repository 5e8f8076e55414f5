/*
 * Declares the WCF service contract for appointments. It covers lookups by user, service line,
 * type and date range, conflict and roster-hour checks, and leave, payroll and invoicing queries.
 * It also covers add, edit, accept, delete and the maintenance of appointment types and colours.
 * Each operation is request-reply. Every argument, including whole Appointment objects and lists,
 * is serialized into the request, so the entity types used here must stay serializable by WCF.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Shared.Enums.User;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Raldalio.WCF.Contracts
{
    /// <summary>
    /// SessionMode.Allowed accepts bindings with or without sessions. Required would make the
    /// service reject session-less bindings such as basicHttpBinding when it starts.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IAppointmentContract
    {
        /// <summary>
        /// staffId and clientId are nullable, so a caller may send either one without a value.
        /// DateTime values cross the wire with their Kind, and a Local value is read back in the
        /// receiver's local time, so a client and server in different time zones can see different
        /// clock values for the same period.
        /// </summary>
        [OperationContract]
        List<Appointment> GetAppointmentsForConflicts(int? staffId, int? clientId, DateTime periodStart, DateTime periodEnd);

        [OperationContract]
        double CalculateSpentLeave(int userId, LeaveBalanceType balanceType, DateTime start, DateTime end);

        [OperationContract]
        bool WorkedOnPublicHoliday(int userId, DateTime start);

        [OperationContract]
        List<Appointment> GetAppointmentsWithMissingServiceLine();

        [OperationContract]
        List<Appointment> GetRosterAppointments(int userId, DateTime date);

        [OperationContract]
        List<Appointment> GetSILInvoicingAppointmentsInPeriod(int serviceLineId, DateTime min, DateTime max);

        [OperationContract]
        List<Appointment> GetLeaveAppointmentsOfCoordinatorsStaff(int userid, DateTime minimum, DateTime maximum);

        [OperationContract]
        List<TimePeriod> GetSILInvoicingPeriods(int serviceLineId, DateTime maxDate);

        [OperationContract]
        List<Appointment> GetPublicHolidayAppointments(DateTime minimum, DateTime maximum);

        [OperationContract]
        List<Appointment> GetCompletedHoursAppointments(DateTime date);

        [OperationContract]
        List<Appointment> GetAppointmentsForSetLeave(int userId, DateTime start, DateTime end);

        [OperationContract]
        List<Appointment> GetPayrollAppointments(int userId, DateTime start, DateTime end);

        [OperationContract]
        List<Appointment> GetAppointmentsForLocking(int userId);

        [OperationContract]
        List<Appointment> GetSupportClaimAppointments(int userId, DateTime start, DateTime end);

        [OperationContract]
        List<Appointment> GetLockableAppointments();

        [OperationContract]
        RosterInformation CheckRosteredHours(Appointment appointment);

        [OperationContract]
        List<ServiceType> GetServiceTypesByAppointments(int id);

        [OperationContract]
        Appointment GetAppointment(int id);

        [OperationContract]
        List<Appointment> GetLeaveAppointmentsByRange(int id, DateTime minimum, DateTime maximum);

        [OperationContract]
        int UpdateAppointment(Appointment appointment, int auditUserId);

        [OperationContract]
        int UpdateUnclaimedAppointment(UnclaimedAppointment appointment, int auditUserId);

        /// <summary>
        /// editType is an enum sent by member name. The receiving side must know every member the
        /// sender uses, so a new AppointmentEditType member needs both client and service updated
        /// before it is sent.
        /// </summary>
        [OperationContract]
        bool EditAppointment(Appointment appointment, AppointmentEditType editType, int auditUserId);

        [OperationContract]
        bool EditSeriesAppointment(Appointment appointment, int auditUserId);

        [OperationContract]
        int AddAppointment(Appointment appointment, int auditUserId);

        [OperationContract]
        bool DeleteUnclaimedAppointment(int id);

        [OperationContract]
        bool DeleteAppointment(int id, int auditUserId);

        /// <summary>
        /// The fully qualified SubAppointmentType is the same enum that GetAppointmentsByType and
        /// GetAppointmentsByTypeAndRange use unqualified through the imported namespace.
        /// </summary>
        [OperationContract]
        List<AppointmentType> GetAppointmentTypes(Raldalio.Shared.Enums.Appointments.SubAppointmentType appointmentType);

        [OperationContract]
        List<Appointment> GetAppointmentConflicts(DateTime start, DateTime end, int? staffId, int? clientId);

        [OperationContract]
        List<Appointment> GetAppointments(int id);

        [OperationContract]
        List<Appointment> GetAppointmentsByRange(int id, DateTime minimum, DateTime maximum);

        [OperationContract]
        List<Appointment> GetAppointmentsByServiceLine(int serviceLineId, DateTime minimum, DateTime maximum);

        [OperationContract]
        List<Appointment> GetAppointmentsByRange2(int id, DateTime minimum, DateTime maximum);

        [OperationContract]
        List<Appointment> GetAllAppointmentsByRange(DateTime minimum, DateTime maximum);

        [OperationContract]
        List<UnclaimedAppointment> GetUnclaimedAppointments();

        [OperationContract]
        List<UnclaimedAppointment> GetUnclaimedAppointmentsByUser(int userId);

        /// <summary>
        /// The weekly default of true exists only for C# callers compiled against this interface;
        /// generated proxies must pass it. The appointment list travels inside the request, so the
        /// binding's message size limit bounds how many appointments one call can carry.
        /// </summary>
        [OperationContract]
        List<RosterInformation> CalculateRosterHours(int id, DateTime date, List<Appointment> appointments, bool weekly = true);
                
        [OperationContract]
        float CalculateHoursByService(int id, int serviceId, bool acceptedOnly, DateTime minimum, DateTime maximum);
                
        [OperationContract]
        float CalculateHoursByNoService(int id, bool acceptedOnly, DateTime minimum, DateTime maximum);

        /// <summary>
        /// Without IsOneWay, void operations such as AcceptAppointment, AcceptWeekAppointments and
        /// SetLeave still wait for the service to finish and return any fault it raises.
        /// </summary>
        [OperationContract]
        void AcceptAppointment(Appointment appointment, ClientAvailability clientAvailability, int auditUserId);

        [OperationContract]
        void AcceptWeekAppointments(int id, DateTime minimum, DateTime maximum);

        [OperationContract]
        void SetLeave(List<int> appointmentIds, SetLeaveTypes leaveType, string editedBy);

        [OperationContract]
        int ManualEdits();

        [OperationContract]
        List<Appointment> GetHouseAppointments(int id, DateTime minimum, DateTime maximum);

        [OperationContract]
        bool EditAppointmentTypes(List<AppointmentType> types);

        [OperationContract]
        int UpdateAppointmentType(AppointmentType type, int auditUserId);

        [OperationContract]
        int UpdateAppointmentColor(AppointmentColor color, int auditUserId);

        [OperationContract]
        List<AppointmentColor> GetAppointmentColours();

        [OperationContract]
        List<Appointment> GetAppointmentsByType(int id, SubAppointmentType type);

        [OperationContract]
        List<Appointment> GetAppointmentsByTypeAndRange(int id, SubAppointmentType type, DateTime minimum, DateTime maximum);

        [OperationContract]
        List<Appointment> GetConflictingAppointments(int id, bool staffRoster);

        /// <summary>
        /// The ServiceDocument and the appointment list are sent in full with the request, so large
        /// lists produce large messages that the binding's size limits also apply to.
        /// </summary>
        [OperationContract]
        RosterInformation CalculateRosterHoursByAppointment(bool isStaff, ServiceDocument document, List<Appointment> appointments, DateTime start, DateTime end);

        [OperationContract]
        List<Appointment> GetAppointmentsWithNoServiceLine();

        [OperationContract]
        List<Appointment> GetPeriodAppointments(int id, DateTime date);
    }
}
