/*
 * Loads the appointments that overlap a date range for one user, or for every user when no id is
 * given, plus all recurrence patterns whatever their dates, and returns them as detached
 * Appointment objects. Two queries share one context. The first flattens each appointment and its
 * related type, service line, client, staff, coordinators and exceptions into anonymous rows. The
 * second fetches the next-of-kin rows with contact order 0 for the clients found in those rows, so
 * it has to run after the first. A dictionary keyed by client id joins the two in memory, and a
 * loop then rebuilds the nested object graph from each flat row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using System.Data.Entity;
using Raldalio.WCF.Contracts;
using Raldalio.Utilities;
using System.ServiceModel;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;

namespace Raldalio.WCF.Services
{
    public partial class AsyncAppointmentService : IAsyncAppointmentContract
    {
        /// <summary>
        /// A null userId drops the user filter entirely. The date test is an inclusive overlap
        /// check, not a containment check. For a range of 1 to 7 June, an appointment from 31 May
        /// 22:00 to 1 June 02:00 is returned because its End is not before startDate. One that ends
        /// exactly at startDate is also returned.
        /// </summary>
        public async Task<List<Appointment>> GetByUserIdDateRange(int? userId, DateTime startDate, DateTime endDate)
        {
            // Both queries use AsNoTracking, and the loop copies plain values into new objects. So
            // the returned graph does not depend on this context once it is disposed at the end of
            // the block.
            using (var ctx = DbContextFactory.Create())
            {
                // Get all appointments when no user id is passed in, otherwise those where the user is the staff or the client.
                // Only keep appointments inside the date range, or recurrence patterns.
                var appoints = await ctx.Appointments.Where(p => (userId == null || p.Staff.Id == userId || p.Client.Id == userId) && ((p.End >= startDate && p.Start <= endDate) || p.RecurrenceType == RecurrenceType.Pattern)).Select(p => new
                {
                    Id = p.Id,
                    Start = p.Start,
                    End = p.End,
                    Status = p.Status,
                    Location = p.Location,
                    Mileage = p.Mileage,
                    Note = p.Note,
                    MileageNotes = p.MileageNotes,
                    InternalNotes = p.InternalNotes,
                    Extras = p.Extras,
                    UsedHopCard = p.UsedHopCard,
                    MedicationTakenByClientComment = p.MedicationTakenByClientComment,
                    CorrectMedicationTakenByClient = p.CorrectMedicationTakenByClient,
                    AppointmentTypeId = p.AppointmentType == null ? null : (int?)p.AppointmentType.Id,
                    AppointmentTypeValue = p.AppointmentType == null ? null : p.AppointmentType.Value,
                    AppointmentTypeType = p.AppointmentType.Type,
                    ServiceLineId = p.ServiceLine == null ? null : (int?)p.ServiceLine.Id,
                    ServiceTypeId = p.ServiceLine == null || p.ServiceLine.ServiceType == null ? null : (int?)p.ServiceLine.ServiceType.Id,
                    ServiceTypeName = p.ServiceLine == null || p.ServiceLine.ServiceType == null ? null : p.ServiceLine.ServiceType.Name,
                    ClientId = p.Client == null ? null : (int?)p.Client.Id,
                    ClientMobile = p.Client == null ? null : p.Client.MobilePhone,
                    ClientFirstName = p.Client == null ? null : p.Client.FirstName,
                    ClientLastName = p.Client == null ? null : p.Client.LastName,
                    ClientCoordinatorId = p.Client == null || p.Client.Parent == null ? null : (int?)p.Client.Parent.Id,
                    ClientCoordinatorFirstName = p.Client == null || p.Client.Parent == null ? null : p.Client.Parent.FirstName,
                    ClientCoordinatorLastName = p.Client == null || p.Client.Parent == null ? null : p.Client.Parent.LastName,
                    ClientCoordinatorMobile = p.Client == null || p.Client.Parent == null ? null : p.Client.Parent.WorkPhone,
                    StaffId = p.Staff == null ? null : (int?)p.Staff.Id,
                    StaffFirstName = p.Staff == null ? null : p.Staff.FirstName,
                    StaffLastName = p.Staff == null ? null : p.Staff.LastName,
                    StaffWorkPhone = p.Staff == null ? null : p.Staff.WorkPhone,
                    StaffCoordinatorId = p.Staff == null || p.Staff.Parent == null ? null : (int?)p.Staff.Parent.Id,
                    StaffCoordinatorFirstName = p.Staff == null || p.Staff.Parent == null ? null : p.Staff.Parent.FirstName,
                    StaffCoordinatorLastName = p.Staff == null || p.Staff.Parent == null ? null : p.Staff.Parent.LastName,
                    StaffCoordinatorMobile = p.Staff == null || p.Staff.Parent == null ? null : p.Staff.Parent.WorkPhone,
                    Exceptions = p.Exceptions.Select(e => new
                    {
                        Id = e.Id,
                        Start = e.Start,
                        End = e.End
                    }).ToList(),
                    RecurrenceType = p.RecurrenceType,
                    RecurrenceInfo = p.RecurrenceInfo,
                    RecurrenceId = p.RecurrenceId,
                    PatternId = p.PatternId,
                    OriginalOccurenceStart = p.OriginalOccurenceStart,
                    OriginalOccerenceEnd = p.OriginalOccerenceEnd,
                    ProcessingStatus = p.ProcessingStatus
                }).AsNoTracking().ToListAsync();

                // Get a list of client ids from the appointments
                var clientIds = appoints.Where(a => a.ClientId != null).Select(a => a.ClientId.Value).Distinct().ToList();

                // This list is so that we can fill in the primary contact if the client has one
                List<NextOfKinEntity> nok;

                // Only check next of kins if we have client ids
                if (clientIds.Any())
                {
                    // Filter by the client ids and get the first next of kin of each client
                    nok = await ctx.NextOfKin.Where(k => clientIds.Contains(k.UserId) && k.ContactOrder == 0).AsNoTracking().ToListAsync();
                }
                else
                {
                    // With no client ids, the next-of-kin query is skipped, which saves a database
                    // round trip. The empty list still lets the dictionary and the lookups below
                    // run unchanged.
                    nok = new List<NextOfKinEntity>();
                }

                // Create a dictionary so that we can easily get the next of kins via the user id.
                var dNok = nok.GroupBy(k => k.UserId).ToDictionary(g => g.Key, g => g.First());

                // The dictionary keeps one row per client: the first row of that client's group,
                // in the order the query returned them. The query applies no ordering, so if a
                // client has two contact-order-0 rows, the code does not choose which one becomes
                // the primary contact.
                var appointments = new List<Appointment>();
                // Each flat row becomes exactly one Appointment, and the output keeps the order of
                // the first query's results. Recurrence patterns come through as single items here
                // and are not expanded into occurrences.
                foreach (var req in appoints)
                {
                    // This stays null when the appointment has no client, or when the client has
                    // no contact-order-0 row. In either case PrimaryContact below is left null.
                    NextOfKinEntity clientNok = null;
                    // The null check is needed before calling .Value. Rows without a client still
                    // produce an appointment, just with no Client object.
                    if (req.ClientId != null)
                    {
                        // On a miss, TryGetValue sets clientNok to null. For example, client 42
                        // with no order-0 contact leaves clientNok null, so no separate reset is
                        // needed between iterations.
                        dNok.TryGetValue(req.ClientId.Value, out clientNok);
                    }

                    // Each nested object is created only when its id came back non-null, so a
                    // missing relation becomes a null reference rather than an empty object.
                    // AppointmentTypeId uses GetValueOrDefault, so an appointment without a type
                    // gets AppointmentTypeId 0 while AppointmentType is null. The coordinator
                    // objects are built from each user's Parent. The ...CoordinatorMobile values
                    // actually hold the Parent's WorkPhone and are stored in WorkPhone. Exceptions
                    // become Appointment objects that carry only Id, Start and End.
                    appointments.Add(new Appointment
                    {
                        Id = req.Id,
                        Start = req.Start,
                        End = req.End,
                        Status = req.Status,
                        Location = req.Location,
                        Mileage = req.Mileage,
                        Note = req.Note,
                        MileageNotes = req.MileageNotes,
                        InternalNotes = req.InternalNotes,
                        Extras = req.Extras,
                        UsedHopCard = req.UsedHopCard,
                        CorrectMedicationTakenByClient = req.CorrectMedicationTakenByClient,
                        MedicationTakenByClientComment = req.MedicationTakenByClientComment,
                        AppointmentTypeId = req.AppointmentTypeId.GetValueOrDefault(),
                        ProcessingStatus = req.ProcessingStatus,
                        AppointmentType = req.AppointmentTypeId == null ? null : new AppointmentType
                        {
                            Id = req.AppointmentTypeId.Value,
                            Value = req.AppointmentTypeValue,
                            Type = req.AppointmentTypeType
                        },
                        ServiceLineId = req.ServiceLineId,
                        ServiceLine = req.ServiceLineId == null ? null : new ServiceLine
                        {
                            Id = req.ServiceLineId.Value,
                            ServiceType = req.ServiceTypeId == null ? null : new ServiceType
                            {
                                Id = req.ServiceTypeId.Value,
                                Name = req.ServiceTypeName
                            }
                        },
                        ClientId = req.ClientId,
                        Client = req.ClientId == null ? null : new User
                        {
                            Id = req.ClientId.Value,
                            FirstName = req.ClientFirstName,
                            LastName = req.ClientLastName,
                            MobilePhone = req.ClientMobile,
                            PrimaryContact = clientNok == null ? null : new NextOfKin
                            {
                                Id = clientNok.Id,
                                FirstName = clientNok.FirstName,
                                LastName = clientNok.LastName,
                                MobilePhone = clientNok.MobilePhone,
                                HomePhone = clientNok.HomePhone,
                                Address = clientNok.Address,
                                Email = clientNok.Email,
                                IsUser = clientNok.IsUser,
                                IsFamily = clientNok.IsFamily
                            },
                            Coordinator = req.ClientCoordinatorId == null ? null : new User
                            {
                                Id = req.ClientCoordinatorId.Value,
                                FirstName = req.ClientCoordinatorFirstName,
                                LastName = req.ClientCoordinatorLastName,
                                WorkPhone = req.ClientCoordinatorMobile
                            }
                        },
                        StaffId = req.StaffId,
                        Staff = req.StaffId == null ? null : new User
                        {
                            Id = req.StaffId.Value,
                            FirstName = req.StaffFirstName,
                            LastName = req.StaffLastName,
                            WorkPhone = req.StaffWorkPhone,
                            Coordinator = req.StaffCoordinatorId == null ? null : new User
                            {
                                Id = req.StaffCoordinatorId.Value,
                                FirstName = req.StaffCoordinatorFirstName,
                                LastName = req.StaffCoordinatorLastName,
                                WorkPhone = req.StaffCoordinatorMobile
                            },
                        },
                        Exceptions = req.Exceptions.Select(e => new Appointment
                        {
                            Id = e.Id,
                            Start = e.Start,
                            End = e.End
                        }).ToList(),
                        RecurrenceType = req.RecurrenceType,
                        RecurrenceInfo = req.RecurrenceInfo,
                        RecurrenceId = req.RecurrenceId,
                        PatternId = req.PatternId,
                        OriginalOccurenceStart = req.OriginalOccurenceStart,
                        OriginalOccurenceEnd = req.OriginalOccerenceEnd
                    });
                }

                // The list is never null. It is empty when no appointment matches the user and
                // date filters and no recurrence pattern exists.
                return appointments;
            }
        }
    }
}
