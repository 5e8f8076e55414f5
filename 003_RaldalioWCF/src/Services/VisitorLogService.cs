/*
 * Exposes visitor log records as a WCF service. Each operation opens its own context from
 * DbContextFactory and queries VisitorLogUsers with its Coordinator eagerly loaded. Results are
 * materialised with ToList and then converted with Mapper.MapVisitorLog. The service is per-call,
 * so instances share no state between requests. UpdateUser maps the incoming object the other way,
 * inserts it when its Id is 0 and otherwise saves it over the stored row, returning the Id in both
 * cases.
 */
namespace Raldalio.WCF.Services
{
    using System;
    using Raldalio.Data;
    using Raldalio.Entity;
    using Raldalio.Entity.Items;
    using Raldalio.WCF.Contracts;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.Web.Security;
    using Raldalio.Utilities;
    using Item = Raldalio.Entity;

    /// <summary>
    /// A new instance is created for every call, and exception details are sent to clients inside
    /// faults.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]

    public class VisitorLogService : IVisitorLogContract
    {
        #region Methods

        /// <summary>
        /// Does nothing and returns nothing.
        /// </summary>
        public void Test() { }

        public List<VisitorLogUser> GetUsers()
        {
            List<VisitorLogUser> visitorLogUsers = null;

            using (var context = DbContextFactory.Create())
            {
                // Include loads each user's Coordinator in the same query, so mapping does not
                // need a separate lookup per row.
                var visitorLogUserEntities = context.VisitorLogUsers
                .Include(p => p.Coordinator);

                if (visitorLogUserEntities != null)
                {
                    // ToList runs the SQL first, so the mapper runs in memory rather than being
                    // translated by LINQ to Entities.
                    visitorLogUsers = visitorLogUserEntities.ToList().Select(p => 
                    { return Mapper.MapVisitorLog(p); }).ToList();
                }

                return visitorLogUsers;
            }
        }

        public List<VisitorLogUser> GetSignedInUsers() 
        {
            List<VisitorLogUser> visitorLogUsers = null;

            using (var context = DbContextFactory.Create())
            {
                var visitorLogUserEntities = context.VisitorLogUsers
                .Include(p => p.Coordinator)
                .Where(p => p.SignOut == null || p.SignOut == DateTime.MinValue);

                if (visitorLogUserEntities != null)
                {
                    visitorLogUsers = visitorLogUserEntities.ToList().Select(p =>
                    { return Mapper.MapVisitorLog(p); }).ToList();
                }

                return visitorLogUsers;
            }
        }

        public List<VisitorLogUser> GetSignedOutUsers() 
        {
            List<VisitorLogUser> visitorLogUsers = null;

            using (var context = DbContextFactory.Create())
            {
                var visitorLogUserEntities = context.VisitorLogUsers
                .Include(p => p.Coordinator)
                .Where(p => p.SignOut != null && p.SignOut != DateTime.MinValue);

                if (visitorLogUserEntities != null)
                {
                    visitorLogUsers = visitorLogUserEntities.ToList().Select(p =>
                    { return Mapper.MapVisitorLog(p); }).ToList();
                }

                return visitorLogUsers;
            }
        }

        public VisitorLogUser GetUsersById(int userId)
        {
            VisitorLogUser visitorLogUser = null;

            using (var context = DbContextFactory.Create())
            {

                // FirstOrDefault yields null when no row has this Id, and the method then returns
                // null.
                var visitorLogUserEntity = context.VisitorLogUsers
              .Include(p => p.Coordinator)
              .FirstOrDefault(p => p.Id == userId);

                if (visitorLogUserEntity != null)
                {
                    visitorLogUser = Mapper.MapVisitorLog(visitorLogUserEntity);
                }

                return visitorLogUser;
            }
        }

        public List<VisitorLogUser> GetUsersByDateRange(DateTime start, DateTime end)
        {
            List<VisitorLogUser> visitorLogUsers = null;

            using (var context = DbContextFactory.Create())
            {
                var visitorLogUserEntities = context.VisitorLogUsers
                .Include(p => p.Coordinator)
                .Where(p => p.SignOut >= start && p.SignOut <= end);


                if (visitorLogUserEntities != null)
                {
                    visitorLogUsers = visitorLogUserEntities.ToList().Select(p =>
                    { return Mapper.MapVisitorLog(p); }).ToList();
                }

                return visitorLogUsers;
            }
        }

        public int UpdateUser(VisitorLogUser user, int id)
        {

            var entity = Mapper.MapVisitorLog(user);

            using (var context = DbContextFactory.Create())
            {
                // An Id of 0 marks a new record; after SaveChanges the generated key is on
                // entity.Id.
                if (entity.Id == 0)
                {
                    context.VisitorLogUsers.Add(entity);
                    context.SaveChanges();
                }
                else
                {
                    // AsNoTracking keeps this copy out of the context, so attaching entity with
                    // the same key below does not clash with a tracked instance.
                    var originalEntity = context.VisitorLogUsers.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id);
                    var clone = originalEntity.Clone();

                    // Setting Modified attaches the detached entity and writes all of its scalar
                    // columns from the mapped values.
                    context.Entry(entity).State = EntityState.Modified;
                    context.SaveChanges();
                }

                return entity.Id;
            }
        }

        #endregion
    }
}
