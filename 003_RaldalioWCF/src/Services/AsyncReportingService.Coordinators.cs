/*
 * Two async reporting queries, each opening its own database context from the factory and
 * disposing it before returning. The first lists non-test users who hold service lines of a given
 * invoicing type. The second lists completed appointments on one service line that overlap a date
 * range.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Service;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    public partial class AsyncReportingService : IAsyncReportingContract
    {
        public async Task<List<UserEntity>> GetServiceCoordinators(InvoicingType invoicingType)
        {
            using (RaldalioDevDB dh = DbContextFactory.Create())
            {
                // Projecting to four plain columns lets Distinct run in SQL, so a user with
                // several matching service lines comes back once.
                var coordinators = await dh.ServiceLines.Where(sl => sl.ServiceType.InvoicingType == invoicingType && !sl.User.IsTestUser).Select(sl => new
                {
                    sl.User.Id,
                    sl.User.UserId,
                    sl.User.FirstName,
                    sl.User.LastName
                }).Distinct().ToListAsync();

                // Entity instances are built only after the query has run, because LINQ to
                // Entities cannot construct mapped entity types inside a projection.
                return coordinators.Select(u => new UserEntity
                {
                    Id = u.Id,
                    UserId = u.UserId,
                    FirstName = u.FirstName,
                    LastName = u.LastName
                }).ToList();
            }
        }

        public async Task<List<AppointmentEntity>> GetUploadedAppointments(int serviceLineId, DateTime start, DateTime end)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // An appointment overlaps when it ends on or after start and begins on or before
                // end, so one spanning either boundary counts. The Includes load type and staff
                // role eagerly, since the context is disposed on return.
                return await db.Appointments.Where(p => p.ServiceLineId == serviceLineId && p.End >= start && p.Start <= end && p.Status == AppointmentStatus.Completed && (int)p.ProcessingStatus != 2 && p.AppointmentType.Type.HasFlag(SubAppointmentType.Unaccomplished)).Include(p => p.AppointmentType).Include(p => p.Staff.Role).ToListAsync();
            }
        }
    }
}
