/*
 * Loads appointments from the database for a date range, skipping any whose staff member or client
 * is a test user, and returns them as detached Appointment objects. The database query picks only
 * the needed columns into anonymous types. After ToListAsync, those rows are turned into
 * Appointment, AppointmentType and User instances in memory. The context lasts for one call and is
 * disposed when the method returns.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services;

public partial class AsyncPayrollService : IAsyncPayrollContract
{
	/// <summary>
	/// Get Appointments overlapping the given range, together with all recurrence patterns
	/// </summary>
	public async Task<List<Appointment>> GetPublicHolidayAppointmentsAsync(DateTime minimum, DateTime maximum)
    {
	    using RaldalioDevDB ctx = DbContextFactory.Create();
        
	    // The overlap test includes both ends: for the range 1–31 January, an appointment ending
	    // exactly at 1 January 00:00 is returned. Rows with RecurrenceType.Pattern are returned
	    // whatever their own Start and End. A missing staff member or client does not exclude a
	    // row; only a linked test user does. Entity Framework 6 cannot build mapped entity types
	    // inside a LINQ to Entities query, so this step projects to anonymous types.
	    return (await ctx.Appointments.Where(p => ((p.End >= minimum && p.Start <= maximum) || p.RecurrenceType == RecurrenceType.Pattern) && !((p.Staff != null && p.Staff.IsTestUser) || (p.Client != null && p.Client.IsTestUser)))
	        .Select(p => new
	        {
	            p.Id,
	            p.Start,
	            p.End,
	            p.StaffId,
	            p.ClientId,
	            p.RecurrenceType,
	            p.RecurrenceId,
	            p.RecurrenceIndex,
	            p.RecurrenceInfo,
	            p.Status,
	            p.Extras,
	            AppointmentType = p.AppointmentType == null ? null : new { p.AppointmentType.Id, p.AppointmentType.Value,p.AppointmentType.Type },
	            Staff = p.Staff == null?null:
	                new {p.Staff.Id,p.Staff.FirstName,p.Staff.LastName, p.Staff.UserType, p.Staff.CompanyName, Parent = p.Staff.Parent == null ? null: new {p.Staff.Parent.Id,p.Staff.Parent.FirstName,p.Staff.Parent.LastName, p.Staff.Parent.UserType, p.Staff.Parent.CompanyName}},
	            Client = p.Client == null?null:
	                new {p.Client.Id,p.Client.FirstName,p.Client.LastName, p.Client.UserType, p.Client.CompanyName, Parent = p.Client.Parent == null ? null: new {p.Client.Parent.Id,p.Client.Parent.FirstName,p.Client.Parent.LastName, p.Client.Parent.UserType, p.Client.Parent.CompanyName}}
	        }).ToListAsync()).Select(p =>
	        {
	            // This runs in memory after the query, so the entities are not tracked by the
	            // context. Only the listed properties are filled. The user's Parent is copied into
	            // Coordinator, one level deep.
	            return new Appointment
	            {
	                Id = p.Id,
	                Start = p.Start,
	                End = p.End,
	                RecurrenceType = p.RecurrenceType,
	                RecurrenceId = p.RecurrenceId,
	                RecurrenceIndex = p.RecurrenceIndex,
	                RecurrenceInfo = p.RecurrenceInfo,
	                Status = p.Status,
	                ClientId = p.ClientId,
	                StaffId = p.StaffId,
	                Extras = p.Extras,
	                AppointmentType = p.AppointmentType == null ? null : new AppointmentType() { Id = p.AppointmentType.Id, Value = p.AppointmentType.Value,Type = p.AppointmentType.Type },
	                Staff = p.Staff == null ? null :
	                    new User { Id = p.Staff.Id, FirstName = p.Staff.FirstName, LastName = p.Staff.LastName, UserType = p.Staff.UserType, CompanyName = p.Staff.CompanyName,
	                        Coordinator = p.Staff.Parent == null?null:new User{Id = p.Staff.Parent.Id, FirstName = p.Staff.Parent.FirstName, LastName = p.Staff.Parent.LastName, UserType = p.Staff.Parent.UserType, CompanyName = p.Staff.Parent.CompanyName}},

	                Client = p.Client == null ? null :
		                new User { Id = p.Client.Id, FirstName = p.Client.FirstName, LastName = p.Client.LastName, UserType = p.Client.UserType, CompanyName = p.Client.CompanyName, Coordinator = p.Client.Parent == null?null:new User{Id = p.Client.Parent.Id, FirstName = p.Client.Parent.FirstName, LastName = p.Client.Parent.LastName, UserType = p.Client.Parent.UserType, CompanyName = p.Client.Parent.CompanyName}}

	                };
	        }).ToList();
       
    }
}
