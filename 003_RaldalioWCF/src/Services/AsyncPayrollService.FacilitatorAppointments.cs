/*
 * Loads appointments from the database with one raw SQL query and turns each result row into an
 * Appointment carrying its sub-appointment template and two facilitator summaries. The method
 * opens its own database context, runs the query with the caller's date bounds as parameters, then
 * maps the returned tuples position by position into entity objects. The context is created and
 * disposed inside the call, so nothing is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Activation;
using Raldalio.Entity.Downloader;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Items;
using Raldalio.Shared.Enums.Time;
using Raldalio.WCF.Contracts;
using System.ServiceModel;
using Raldalio.Entity.Enums;
using Raldalio.Shared.Enums.Attendance;
using Raldalio.Shared.Enums.Events;
using Raldalio.Shared.Enums.User;
using Raldalio.Shared.Functions;
using Raldalio.Data;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    public partial class AsyncPayrollService : IAsyncPayrollContract
    {
        /// <summary>
        /// Rows are kept if they overlap the window (neither ending before minimum nor starting
        /// after maximum) or are recurring in any way; recurring rows are returned regardless of
        /// dates. For example, an appointment 09:00–10:00 with minimum 10:30 is dropped unless
        /// RecurrenceType is nonzero or RecurrenceSchedule is set. Rows with status bit 2 set are
        /// dropped unless RecurrenceType is nonzero.
        /// </summary>
        public async Task<List<Appointment>> GetAppointmentsAsync(DateTime minimum, DateTime maximum)
        {
            // CommandTimeout is in seconds, so 60 * 45 gives 2700 seconds (45 minutes) before the
            // query is abandoned.
            using (var db = new RaldalioDevDB
            {
                Database = {
                    CommandTimeout = 60 * 45
                }
            })
            {
                // The generic arguments must match the SELECT column order exactly. The last three
                // columns are whole joined rows read as tuples: the template tuple is (Id, Title,
                // LinkType), and each participant tuple is (Id, FullName, Type, ProfileImage).
                // cu_s holds participants with UserType 1, and fu_s holds those with UserType 0.
                var rows = await db.Database.DynamicSql<int, DateTime, DateTime, int?, int?, RecurrenceType, string, int, string, AppointmentStatus, AppointmentExtras, Tuple<int, string, SubAppointmentType>, Tuple<int, string, UserType, string>, Tuple<int, string, UserType, string>>(@"
                SELECT 
                a.Id,
                a.Start, 
                a.End, 
                a.UserId, 
	            a.ClinicLocId, 
	            a.RecurrenceType, 
	            a.RecurrenceSchedule, 
	            a.Interval, 
	            a.Description, 
	            a.Status, 
	            a.Extras, 
	            sat_s, 
	            cu_s,
                fu_s
            FROM Appointment AS a
            LEFT JOIN 
	            (SELECT 
		            sat.Id,
		            sat.Title,
                    sat.LinkType
                    FROM SubAppointmentTemplate AS sat) sat_s 
			    ON sat_s.Id = a.SubAppointmentId
		    LEFT JOIN 
			    (SELECT a.Id, IFNULL(b.FullName, c.FullName) FullName, IFNULL(b.Type, c.Type) Type,  
				    IFNULL(b.Picture, c.Picture) ProfileImage
                    FROM appointmentparticipant AS a
				    LEFT JOIN companyuser AS b ON (b.Id = a.ParticipantCompanyUserId)
				    LEFT JOIN raldaliouser AS c ON (a.ParticipantId = c.Id)
                    WHERE a.UserType = 1) AS cu_s ON (cu_s.Id = a.Id) 
            LEFT JOIN
			    (SELECT a.Id, IFNULL(b.FullName, c.FullName) FullName, IFNULL(b.Type, c.Type) Type,  
				    IFNULL(b.Picture, c.Picture) ProfileImage
                    FROM appointmentparticipant AS a
				    LEFT JOIN companyuser AS b ON (b.Id = a.ParticipantCompanyUserId)
				    LEFT JOIN raldaliouser AS c ON (a.ParticipantId = c.Id)
                    WHERE a.UserType = 0) AS fu_s ON (fu_s.Id = a.Id)
            WHERE (((NOT(a.End < @minimum OR a.Start > @maximum)))
                  OR a.RecurrenceType <> 0
                  OR a.RecurrenceSchedule IS NOT NULL)
                  AND ((a.Status & 2) <> 2 OR a.RecurrenceType <> 0)
            ORDER BY a.Start;
        ", new { minimum, maximum });

                // Each facilitator join keys on a.Id, and the "a" in those subqueries is
                // appointmentparticipant. companyuser is a left join there, so a participant
                // with no company user falls back to the raldaliouser fields.
                var appointments = new List<Appointment>();
                // Results keep the query's ORDER BY a.Start, so the list is in start-time order.
                for (var i = 0; i < rows.Count; i++)
                {
                    var row = rows[i];
                    // ToLocalTime treats times whose Kind is Unspecified as UTC, so stored times
                    // are read as UTC and shifted to the server's zone. A missing template or
                    // participant tuple leaves names, pictures and ids null, with
                    // SubAppointmentType.None or default(UserType) used for the types. The
                    // UserType 1 participant becomes the first facilitator and the UserType 0
                    // participant the second.
                    appointments.Add(new Appointment()
                    {
                        Id = row.Item1,
                        StartTime = row.Item2.ToLocalTime(),
                        EndTime = row.Item3.ToLocalTime(),
                        FacilitatorUserId = row.Item4,
                        ClinicLocationId = row.Item5,
                        RecurrenceType = row.Item6,
                        RecurrenceSchedule = row.Item7,
                        Interval = row.Item8,
                        Description = row.Item9,
                        Status = row.Item10,
                        Extras = row.Item11,
                        SubAppointmentTemplateTitle = row.Item12?.Item2,
                        SubAppointmentLinkType = row.Item12 != null ? row.Item12.Item3 : SubAppointmentType.None,
                        FirstFacilitatorFullName = row.Item13?.Item2,
                        FirstFacilitatorProfilePicture = row.Item13?.Item4,
                        FirstFacilitatorType = row.Item13?.Item3 ?? default(UserType),
                        FirstFacilitatorId = row.Item13?.Item1,
                        SecondFacilitatorFullName = row.Item14?.Item2,
                        SecondFacilitatorProfilePicture = row.Item14?.Item4,
                        SecondFacilitatorType = row.Item14?.Item3 ?? default(UserType),
                        SecondFacilitatorId = row.Item14?.Item1,
                    });
                }
                // If no rows match, the method returns an empty list rather than null.
                return appointments;
            }
        }
    }
}
