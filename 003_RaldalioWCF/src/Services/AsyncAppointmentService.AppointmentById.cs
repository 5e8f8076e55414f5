/*
 * Loads one appointment by ID for an async WCF contract and returns it as a newly built
 * Appointment object graph rather than entity instances. A single projected query flattens the
 * appointment into one anonymous row, along with its type, service line and service type, client,
 * staff, their coordinators and its exception occurrences. A second query fetches the client's
 * primary next-of-kin only when a client exists. The flat row is then rebuilt into nested
 * Appointment, User, ServiceLine and NextOfKin objects, and each related object is left null when
 * its ID column came back null. Both queries share one database context that lives until the
 * method returns.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services;

/// <summary>
/// A service for async methods involving <see cref="AppointmentEntity" />, such as <see cref="GetAppointment" />.
/// </summary>
public partial class AsyncAppointmentService : IAsyncAppointmentContract
{
    /// <summary>
    /// Retrieves an <see cref="AppointmentEntity" /> with the specified ID.
    /// </summary>
    /// <param name="id">The ID of the <see cref="AppointmentEntity" /> to retrieve.</param>
    /// <returns>An async task that returns the matching <see cref="Appointment" />.</returns>
    public async Task<Appointment?> GetAppointment(int id)
    {
        // The context is disposed when the method exits, after both queries have completed; moving
        // the primary-contact query out of this scope would need its own context.
        using var context = DbContextFactory.Create();

        // Projecting to an anonymous type lets the LINQ provider translate everything into SQL, so
        // only the listed columns are read and related rows come from joins instead of separate
        // loads. Each navigation is guarded with a null check so a missing client, staff or
        // service line yields null columns instead of a failure; for example an appointment with
        // no staff gives StaffId through StaffCoordinatorMobile all null. SingleOrDefaultAsync
        // returns null when no row has this ID and throws if more than one does.
        var flattenedAppointment = await context.Appointments
            .Where(p => p.Id == id)
            .Select(p => new
            {
                p.Id,
                p.Start,
                p.End,
                p.Status,
                p.Location,
                p.Mileage,
                p.Note,
                p.MileageNotes,
                p.InternalNotes,
                p.Extras,
                AppointmentTypeId = p.AppointmentType != null ? p.AppointmentType.Id : (int?) null,
                AppointmentTypeValue = p.AppointmentType != null ? p.AppointmentType.Value : null,
                AppointmentTypeType = p.AppointmentType.Type,
                ServiceLineId = p.ServiceLine != null ? p.ServiceLine.Id : (int?) null,
                ServiceTypeId = p.ServiceLine != null && p.ServiceLine.ServiceType != null
                    ? p.ServiceLine.ServiceType.Id
                    : (int?) null,
                ServiceTypeName = p.ServiceLine != null && p.ServiceLine.ServiceType != null
                    ? p.ServiceLine.ServiceType.Name
                    : null,
                ClientId = p.Client != null ? p.Client.Id : (int?) null,
                ClientMobile = p.Client != null ? p.Client.MobilePhone : null,
                ClientFirstName = p.Client != null ? p.Client.FirstName : null,
                ClientLastName = p.Client != null ? p.Client.LastName : null,
                ClientCoordinatorId = p.Client != null && p.Client.Parent != null ? p.Client.Parent.Id : (int?) null,
                ClientCoordinatorFirstName = p.Client != null && p.Client.Parent != null
                    ? p.Client.Parent.FirstName
                    : null,
                ClientCoordinatorLastName =
                    p.Client != null && p.Client.Parent != null ? p.Client.Parent.LastName : null,
                ClientCoordinatorMobile = p.Client != null && p.Client.Parent != null
                    ? p.Client.Parent.WorkPhone
                    : null,
                StaffId = p.Staff != null ? p.Staff.Id : (int?) null,
                StaffFirstName = p.Staff != null ? p.Staff.FirstName : null,
                StaffLastName = p.Staff != null ? p.Staff.LastName : null,
                StaffWorkPhone = p.Staff != null ? p.Staff.WorkPhone : null,
                StaffCoordinatorId = p.Staff != null && p.Staff.Parent != null ? p.Staff.Parent.Id : (int?) null,
                StaffCoordinatorFirstName = p.Staff != null && p.Staff.Parent != null
                    ? p.Staff.Parent.FirstName
                    : null,
                StaffCoordinatorLastName = p.Staff != null && p.Staff.Parent != null
                    ? p.Staff.Parent.LastName
                    : null,
                StaffCoordinatorMobile = p.Staff != null && p.Staff.Parent != null
                    ? p.Staff.Parent.WorkPhone
                    : null,
                Exceptions = p.Exceptions.Select(e => new {e.Id, e.Start, e.End}).ToList(),
                p.RecurrenceType,
                p.RecurrenceInfo,
                p.RecurrenceId,
                p.PatternId,
                p.OriginalOccurenceStart,
                p.OriginalOccerenceEnd
            })
            .AsNoTracking()
            .SingleOrDefaultAsync();

        // An unknown ID ends here with null, before the second query is issued.
        if (flattenedAppointment is null) return null;

        // Stays null when the appointment has no client or the client has no primary-ranked
        // next-of-kin record; the client User then gets a null PrimaryContact.
        NextOfKinEntity? primaryContact = null;
        // Matches next-of-kin rows on the client's user ID and the Primary contact order;
        // FirstOrDefaultAsync takes one row if several match and yields null if none do.
        if (flattenedAppointment.ClientId != null)
            primaryContact = await context.NextOfKin.Where(k =>
                k.UserId == flattenedAppointment.ClientId.Value && k.ContactOrder == Raldalio.Shared.Enums.User.ContactOrder.Primary).AsNoTracking().FirstOrDefaultAsync();

        // Rebuilds the nested graph from the flat row. AppointmentTypeId falls back to 0, so a
        // typeless appointment reports AppointmentTypeId 0 with AppointmentType null, while
        // ServiceLineId, ClientId and StaffId stay nullable. A nested object is created only when
        // its ID is non-null, so a client without a Parent gets a null Coordinator while the
        // client itself is filled. Coordinators carry the parent's WorkPhone. Each exception
        // becomes an Appointment holding only Id, Start and End, so two exception rows give two
        // Exceptions items with other fields at defaults.
        var appointment = new Appointment
        {
            Id = flattenedAppointment.Id,
            Start = flattenedAppointment.Start,
            End = flattenedAppointment.End,
            Status = flattenedAppointment.Status,
            Location = flattenedAppointment.Location,
            Mileage = flattenedAppointment.Mileage,
            Note = flattenedAppointment.Note,
            MileageNotes = flattenedAppointment.MileageNotes,
            InternalNotes = flattenedAppointment.InternalNotes,
            Extras = flattenedAppointment.Extras,
            AppointmentTypeId = flattenedAppointment.AppointmentTypeId ?? 0,
            AppointmentType = flattenedAppointment.AppointmentTypeId == null
                ? null
                : new AppointmentType
                {
                    Id = flattenedAppointment.AppointmentTypeId.Value,
                    Value = flattenedAppointment.AppointmentTypeValue,
                    Type = flattenedAppointment.AppointmentTypeType
                },
            ServiceLineId = flattenedAppointment.ServiceLineId,
            ServiceLine = flattenedAppointment.ServiceLineId == null
                ? null
                : new ServiceLine
                {
                    Id = flattenedAppointment.ServiceLineId.Value,
                    ServiceType = flattenedAppointment.ServiceTypeId == null
                        ? null
                        : new ServiceType
                        {
                            Id = flattenedAppointment.ServiceTypeId.Value,
                            Name = flattenedAppointment.ServiceTypeName
                        }
                },
            ClientId = flattenedAppointment.ClientId,
            Client = flattenedAppointment.ClientId == null
                ? null
                : new User
                {
                    Id = flattenedAppointment.ClientId.Value,
                    FirstName = flattenedAppointment.ClientFirstName,
                    LastName = flattenedAppointment.ClientLastName,
                    MobilePhone = flattenedAppointment.ClientMobile,
                    PrimaryContact = primaryContact is null ? null : new NextOfKin
                    {
                        Id = primaryContact.Id,
                        FirstName = primaryContact.FirstName,
                        LastName = primaryContact.LastName,
                        MobilePhone = primaryContact.MobilePhone,
                        HomePhone = primaryContact.HomePhone,
                        Address = primaryContact.Address,
                        Email = primaryContact.Email,
                        IsUser = primaryContact.IsUser,
                        IsFamily = primaryContact.IsFamily
                    },
                    Coordinator = flattenedAppointment.ClientCoordinatorId == null
                        ? null
                        : new User
                        {
                            Id = flattenedAppointment.ClientCoordinatorId.Value,
                            FirstName = flattenedAppointment.ClientCoordinatorFirstName,
                            LastName = flattenedAppointment.ClientCoordinatorLastName,
                            WorkPhone = flattenedAppointment.ClientCoordinatorMobile
                        }
                },
            StaffId = flattenedAppointment.StaffId,
            Staff = flattenedAppointment.StaffId == null
                ? null
                : new User
                {
                    Id = flattenedAppointment.StaffId.Value,
                    FirstName = flattenedAppointment.StaffFirstName,
                    LastName = flattenedAppointment.StaffLastName,
                    WorkPhone = flattenedAppointment.StaffWorkPhone,
                    Coordinator = flattenedAppointment.StaffCoordinatorId == null
                        ? null
                        : new User
                        {
                            Id = flattenedAppointment.StaffCoordinatorId.Value,
                            FirstName = flattenedAppointment.StaffCoordinatorFirstName,
                            LastName = flattenedAppointment.StaffCoordinatorLastName,
                            WorkPhone = flattenedAppointment.StaffCoordinatorMobile
                        }
                },
            Exceptions = flattenedAppointment.Exceptions.Select(e => new Appointment
                {
                    Id = e.Id,
                    Start = e.Start,
                    End = e.End
                })
                .ToList(),
            RecurrenceType = flattenedAppointment.RecurrenceType,
            RecurrenceInfo = flattenedAppointment.RecurrenceInfo,
            RecurrenceId = flattenedAppointment.RecurrenceId,
            PatternId = flattenedAppointment.PatternId,
            OriginalOccurenceStart = flattenedAppointment.OriginalOccurenceStart,
            OriginalOccurenceEnd = flattenedAppointment.OriginalOccerenceEnd,
        };

        // Every object in the returned graph was built here, so changing it on the caller's side
        // does not touch entities of the now-disposed context.
        return appointment;
    }
}
