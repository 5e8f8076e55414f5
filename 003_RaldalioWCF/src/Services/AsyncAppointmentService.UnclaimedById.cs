/*
 * Looks up one unclaimed appointment by id and returns it as a detached item, or null when no row
 * has that id. The query projects the appointment's own columns plus the client's and staff
 * member's first and last names into an anonymous type, without change tracking. The result is
 * then copied into a new UnclaimedAppointment whose Client and Staff are small User objects
 * holding only an id and names. SingleOrDefaultAsync throws if more than one row matches the id.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.WCF.Contracts;
using Raldalio.WCF.Services;
using System;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    public partial class AsyncAppointmentService : IAsyncAppointmentContract
    {
        public async Task<Entity.Items.UnclaimedAppointment> GetUnclaimedAppointmentAsync(int id)
        {
              // The context is disposed when the using block ends; the returned object is built
              // only from projected values.
              using (var context = DbContextFactory.Create()){
                  // Projecting to an anonymous type makes the query read only the listed columns;
                  // the null checks give null names when no related client or staff row exists.
                  var item = await context.UnclaimedAppointments
                    .Where(ua => ua.Id == id)
                    .Select(ua => new {
                      ua.Id, ua.ClientId, 
                      ClientFirstName = ua.Client != null ? ua.Client.FirstName : null, 
                      ClientLastName = ua.Client != null ? ua.Client.LastName : null,
                      ua.StaffId,
                      StaffFirstName = ua.Staff != null ? ua.Staff.FirstName : null,
                      StaffLastName = ua.Staff != null ? ua.Staff.LastName : null,
                      ua.Start, ua.End, ua.Note, ua.Type, ua.Status})
                        .AsNoTracking()
                        .SingleOrDefaultAsync();
                  // An unknown id gives null to the caller, not an exception.
                  if(item == null)
                      return null;
                  // A User is created only when its foreign key has a value: ClientId 7 gives
                  // Client with Id 7 and the fetched names, while a null ClientId gives a null
                  // Client.
                  return new Entity.Items.UnclaimedAppointment {
                      Id = item.Id, ClientId = item.ClientId, 
                      Client = item.ClientId != null ? 
                          new Entity.Items.User  { 
                              Id = item.ClientId.Value, FirstName = item.ClientFirstName, LastName = item.ClientLastName }: null,
                      StaffId = item.StaffId,
                      Staff = item.StaffId != null ?
                          new Entity.Items.User { Id = item.StaffId.Value, FirstName = item.StaffFirstName, LastName = item.StaffLastName } : null,
                      Start = item.Start, End = item.End, Note = item.Note, 
                      Type = item.Type, Status = item.Status};
              }
        }
    }
}
