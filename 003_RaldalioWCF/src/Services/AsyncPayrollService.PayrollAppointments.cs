/*
 * Loads approved payroll appointments for a set of staff members within a time window, as a
 * two-stage read. The first stage runs one query that filters appointments and projects only the
 * needed columns of the appointment and its staff, client, coordinators, appointment type, service
 * line and payroll codes into anonymous objects. The second stage, in memory, copies those objects
 * into new `Appointment`, `User`, `AppointmentType`, `ServiceLine`, `ServiceType` and
 * `PayrollCode` instances. No shared state is kept between calls; each call opens and disposes its
 * own context.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.User;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

using RecurrenceType = Raldalio.Shared.Enums.Appointments.RecurrenceType;

namespace Raldalio.WCF.Services
{
    public partial class AsyncPayrollService : Contracts.IAsyncPayrollContract
    {
		/// <summary>
		/// Returns appointments whose staff id is in `userIds` and whose time overlaps the window
		/// `[start, end)`. An empty `userIds` yields an empty list. The returned objects are
		/// partially filled: only the projected fields are set, and related users carry no ids.
		/// </summary>
		[SuppressMessage("Style", "IDE0060:Unused Parameter", Justification = "<Pending>")]
		public async Task<List<Appointment>> GetPayrollAppointmentsAsync(List<int> userIds, DateTime start, DateTime end)
		{
			// The context lives only for this call, so the returned appointments are detached from
			// it.
			using (var context = DbContextFactory.Create())
			{
				// `AsNoTracking` keeps the rows out of the change tracker because they are only
				// read. A null `StaffId` is compared as -1, so unassigned appointments match only
				// if `userIds` contains -1. The overlap test keeps an appointment ending exactly
				// at `start` (09:00–10:00 with start 10:00 is included) but drops one starting
				// exactly at `end`. Only approved appointments that are non-recurring or weekly,
				// with a `Payroll` flag on their type, pass. Nested conditionals yield null for
				// missing relations. The casts to `UserType?` and `float?` let a missing parent or
				// pattern appointment come back as null rather than failing when the row is read.
				var appointments = await context.Appointments
						.AsNoTracking()
				.Where(p => userIds.Contains(p.StaffId ?? -1) && p.End >= start && p.Start < end
						   && p.Status == AppointmentStatus.Approved
						   && (p.RecurrenceType == RecurrenceType.None
						   || p.RecurrenceType == RecurrenceType.Weekly)
						   && p.AppointmentType.Type.HasFlag(SubAppointmentType.Payroll))
						.Select(p => new
						{
							p.Id,
							p.Start,
							p.End,
							p.Status,
							p.RecurrenceType,
							p.RecurrenceInfo,
							p.Extras,
							p.Location,
							p.Note,
							p.Mileage,
							p.MileageNotes,
							p.UsedHopCard,
							p.CorrectMedicationTakenByClient,
							p.MedicationTakenByClientComment,
							p.ProcessingStatus,
							p.StaffId,
							Staff = p.Staff != null ? new
							{
								p.Staff.FirstName,
								p.Staff.LastName,
								UserType = (UserType?)p.Staff.UserType,
								p.Staff.CompanyName,
								Coordinator = p.Staff.Parent != null ? new
								{
									p.Staff.Parent.FirstName,
									p.Staff.Parent.LastName,
									UserType = (UserType?)p.Staff.Parent.UserType,
									p.Staff.Parent.CompanyName
								} : null
							} : null,
							p.ClientId,
							Client = p.Client != null ? new
							{
								p.Client.FirstName,
								p.Client.LastName,
								UserType = (UserType?)p.Client.UserType,
								p.Client.CompanyName,
								Coordinator = p.Client.Parent != null ? new
								{
									p.Client.Parent.FirstName,
									p.Client.Parent.LastName,
									UserType = (UserType?)p.Client.Parent.UserType,
									p.Client.Parent.CompanyName
								} : null
							} : null,
							p.AppointmentTypeId,
							AppointmentType = p.AppointmentType != null ? new
							{
								p.AppointmentType.Id,
								p.AppointmentType.Value,
								p.AppointmentType.Type,
								PayrollCode = p.AppointmentType.PayrollCode != null ? new
								{
									p.AppointmentType.PayrollCode.Id,
									p.AppointmentType.PayrollCode.Name,
									p.AppointmentType.PayrollCode.SalaryName,
									p.AppointmentType.PayrollCode.Type,
									p.AppointmentType.PayrollCode.CellPhoneAllowance,
									p.AppointmentType.PayrollCode.Mileage
								} : null
							} : null,
							ServiceLine = p.ServiceLine != null ? new
							{
								ServiceType = p.ServiceLine.ServiceType != null ? new
								{
									p.ServiceLine.ServiceType.Name,
									PayrollCode = p.ServiceLine.ServiceType.PayrollCode != null ? new
									{
										p.ServiceLine.ServiceType.PayrollCode.Id,
										p.ServiceLine.ServiceType.PayrollCode.Name,
										p.ServiceLine.ServiceType.PayrollCode.SalaryName,
										p.ServiceLine.ServiceType.PayrollCode.Type,
										p.ServiceLine.ServiceType.PayrollCode.CellPhoneAllowance,
										p.ServiceLine.ServiceType.PayrollCode.Mileage
									} : null
								} : null
							} : null,
							PatternMileage = (float?)p.PatternAppointment.Mileage
						})
						.ToListAsync();

				// Rebuilds entity objects from the projected rows. Null `UserType` values become
				// 0. `PatternAppointment` is always created, even when the appointment has none,
				// with `Mileage` 0 in that case. For example, a weekly appointment without a
				// pattern row gets a pattern with `Mileage` 0. Callers can therefore read
				// `PatternAppointment.Mileage` without a null check.
				return appointments.Select(p => new Appointment()
				{
					Id = p.Id,
					Start = p.Start,
					End = p.End,
					Status = p.Status,
					RecurrenceType = p.RecurrenceType,
					RecurrenceInfo = p.RecurrenceInfo,
					Extras = p.Extras,
					Location = p.Location,
					Note = p.Note,
					Mileage = p.Mileage,
					MileageNotes = p.MileageNotes,
					UsedHopCard = p.UsedHopCard,
					CorrectMedicationTakenByClient = p.CorrectMedicationTakenByClient,
					MedicationTakenByClientComment = p.MedicationTakenByClientComment,
					ProcessingStatus = p.ProcessingStatus,
					StaffId = p.StaffId,
					Staff = p.Staff == null ? null : new User()
					{
						FirstName = p.Staff.FirstName,
						LastName = p.Staff.LastName,
						UserType = p.Staff.UserType ?? 0,
						CompanyName = p.Staff.CompanyName,
						Coordinator = p.Staff.Coordinator == null ? null : new User()
						{
							FirstName = p.Staff.Coordinator.FirstName,
							LastName = p.Staff.Coordinator.LastName,
							UserType = p.Staff.Coordinator.UserType ?? 0,
							CompanyName = p.Staff.Coordinator.CompanyName
						}
					},
					ClientId = p.ClientId,
					Client = p.Client == null ? null : new User()
					{
						FirstName = p.Client.FirstName,
						LastName = p.Client.LastName,
						UserType = p.Client.UserType ?? 0,
						CompanyName = p.Client.CompanyName,
						Coordinator = p.Client.Coordinator == null ? null : new User()
						{
							FirstName = p.Client.Coordinator.FirstName,
							LastName = p.Client.Coordinator.LastName,
							UserType = p.Client.Coordinator.UserType ?? 0,
							CompanyName = p.Client.Coordinator.CompanyName
						}
					},
					AppointmentTypeId = p.AppointmentTypeId,
					AppointmentType = p.AppointmentType == null ? null : new AppointmentType()
					{
						Id = p.AppointmentType.Id,
						Value = p.AppointmentType.Value,
						Type = p.AppointmentType.Type,
						PayrollCode = p.AppointmentType.PayrollCode == null ? null : new PayrollCode()
						{
							Id = p.AppointmentType.PayrollCode.Id,
							Name = p.AppointmentType.PayrollCode.Name,
							SalaryName = p.AppointmentType.PayrollCode.SalaryName,
							Type = p.AppointmentType.PayrollCode.Type,
							CellPhoneAllowance = p.AppointmentType.PayrollCode.CellPhoneAllowance,
							Mileage = p.AppointmentType.PayrollCode.Mileage
						}
					},
					ServiceLine = p.ServiceLine == null ? null : new ServiceLine()
					{
						ServiceType = p.ServiceLine.ServiceType == null ? null : new ServiceType()
						{
							Name = p.ServiceLine.ServiceType.Name,
							PayrollCode = p.ServiceLine.ServiceType.PayrollCode == null ? null : new PayrollCode()
							{
								Id = p.ServiceLine.ServiceType.PayrollCode.Id,
								Name = p.ServiceLine.ServiceType.PayrollCode.Name,
								SalaryName = p.ServiceLine.ServiceType.PayrollCode.SalaryName,
								Type = p.ServiceLine.ServiceType.PayrollCode.Type,
								CellPhoneAllowance = p.ServiceLine.ServiceType.PayrollCode.CellPhoneAllowance,
								Mileage = p.ServiceLine.ServiceType.PayrollCode.Mileage
							}
						}
					},
					PatternAppointment = new Appointment()
					{
						Mileage = p.PatternMileage ?? 0
					}
				}).ToList();
			}
		}
	}
}
