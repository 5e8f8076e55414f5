/*
 * Loads every service line from the database and returns them as new ServiceLine objects holding
 * only selected fields from the line, its user, that user's parent, the service type and the NASC.
 * The query first projects into an anonymous type so that only the listed columns are read. The
 * rows are then copied in memory into fresh entity instances. A new context is created per call
 * and disposed before the list is returned.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Service;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{

    public partial class AsyncServiceManager : IAsyncServiceContract
    {
        #region ServiceLine
        /// <summary>
        /// Applies no filter or paging. An empty table yields an empty list rather than null.
        /// </summary>
        public async Task<List<ServiceLine>> ServiceLineGet()
        {
            // Disposing the context at the end of the block leaves the result usable because
            // ToListAsync has already run the query and the returned objects hold copied values.
            using (var context = DbContextFactory.Create())
            {
                // The anonymous projection is awaited before building entities because LINQ to
                // Entities cannot construct mapped entity types inside a query. CoordinatorId is
                // nullable, so a user with no ParentId gets a null Coordinator. For example,
                // ParentId 7 gives a Coordinator with Id 7 and the parent's names.
                return (await context.ServiceLines.Select(p => new
                {
                    p.Id,
                    p.LastPlanSubmitted,
                    UserFirstName = p.User.FirstName,
                    UserLastName = p.User.LastName,
                    CoordinatorId = p.User.ParentId,
                    CoordinatorFirstName = p.User.Parent.FirstName,
                    CoordinatorLastName = p.User.Parent.LastName,
                    NHINumber = p.User.UserId,
                    UserId = p.User.Id,
                    p.NascCoordinator,
                    ServiceTypeId = p.ServiceType.Id,
                    ServiceTypeCode = p.ServiceType.Code,
                    ServiceTypeName = p.ServiceType.Name,
                    p.ReferralDate,
                    p.End,
                    p.Start,
                    p.Status,
                    p.CurrentCoordinationHours,
                    p.CurrentHours,
                    NascId = p.NASC.Id,
                    NascName = p.NASC.Name,
                    NascEmail = p.NASC.Email,
                    p.User.TerminationDate,
                    p.ExitProcessedDate
                }).ToListAsync()).Select(s => new ServiceLine()
                {
                    Id = s.Id,
                    LastPlanSubmitted = s.LastPlanSubmitted,
                    User = new User()
                    {
                        Id = s.UserId,
                        FirstName = s.UserFirstName,
                        LastName = s.UserLastName,
                        UserId = s.NHINumber,
                        Coordinator = s.CoordinatorId == null ? null :
                             new User() { Id = (int)s.CoordinatorId, FirstName = s.CoordinatorFirstName, LastName = s.CoordinatorLastName },
                        TerminationDate = s.TerminationDate,
                    },
                    NascCoordinator = s.NascCoordinator,
                    ServiceType = new ServiceType() { Id = s.ServiceTypeId, Code = s.ServiceTypeCode, Name = s.ServiceTypeName },
                    ReferralDate = s.ReferralDate,
                    End = s.End,
                    Start = s.Start,
                    Status = s.Status,
                    CurrentCoordinationHours = s.CurrentCoordinationHours,
                    ExitProcessedDate = s.ExitProcessedDate,
                    CurrentHours = s.CurrentHours,
                    NASC = new NASC()
                    {
                        Id = s.NascId,
                        Name = s.NascName,
                        Email = s.NascEmail
                    },
                }).ToList();
            }
        }
        #endregion
    }
}
