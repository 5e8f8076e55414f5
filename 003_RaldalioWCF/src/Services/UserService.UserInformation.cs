/*
 * Reads users from the database and maps each loaded entity into the contract's User item with
 * Mapper.MapUser; it also rebuilds the MyUsers staff links of clients. Each method opens its own
 * context from DbContextFactory and disposes it when done, so the Include calls decide which
 * related data reaches the mapper. GetUserInformation and GetUser fetch one user by id with
 * different related sets. GetUsersByRole and GetPayrollUsers select users by role flags. The staff
 * methods delete a client's non-admin MyUsers rows or loop over all clients, and call
 * UpdateMyStaff for each client id.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        /// <summary>
        /// Returns null when no user has the id. It eager-loads ethnicities, languages, the role
        /// with every permission collection, address, taxi and human resources data, but not login,
        /// notes or service lines.
        /// </summary>
        public User GetUserInformation(int id)
        {
            User userInformation = null;

            using (var db = DbContextFactory.Create())
            {
                var userEntity = db.Users
                    .Include(p => p.Ethnicities)
                    .Include(p => p.Languages)
                    .Include(p => p.Parent)
                    .Include(p => p.LeadSupportWorker)
                    .Include(p => p.PhotoId)           
                    .Include(p => p.Profile)
                    .Include(p => p.Role)
                    .Include(p => p.Role.AdministrationPermissions)
                    .Include(p => p.Role.GeneralPermissions)
                    .Include(p => p.Role.FormPermissions)
                    .Include(p => p.Role.RosterPermissions)
                    .Include(p => p.Role.UserPermissions)
                    .Include(p => p.Role.ServicePermissions)
                    .Include(p => p.Role.DocumentPermissions)
                    .Include(p => p.Role.PersonalPlanPermissions)
                    .Include(p => p.Address)
                    .Include(p => p.TaxiInformation)
                    .Include(p => p.HumanResources)
                    .Include(p => p.Profile)
                    .FirstOrDefault(u => u.Id == id);

                if (userEntity != null)
                {
                    // Mapping runs inside the using block, while the context is still open.
                    userInformation = Raldalio.Entity.Mapper.MapUser(userEntity);
                }
            }

            return userInformation;
        }

        /// <summary>
        /// Returns null when no user has the id. Unlike GetUserInformation it loads login, notes,
        /// the taxi company of each taxi entry, and service lines with their service type and NASC,
        /// but not ethnicities or languages.
        /// </summary>
        public User GetUser(int id)
        {
            User user = null;

            using (var db = DbContextFactory.Create())
            {
                var userEntity = db.Users
                    .Include(p => p.HumanResources)
                    .Include(p => p.Parent)
                    .Include(p => p.LeadSupportWorker)
                    .Include(p => p.PhotoId)
                    .Include(p => p.Profile)
                    .Include(p => p.Role)
                    .Include(p => p.Login)
                    .Include(p => p.Role.AdministrationPermissions)
                    .Include(p => p.Role.GeneralPermissions)
                    .Include(p => p.Role.FormPermissions)
                    .Include(p => p.Role.RosterPermissions)
                    .Include(p => p.Role.UserPermissions)
                    .Include(p => p.Role.ServicePermissions)
                    .Include(p => p.Role.DocumentPermissions)
                    .Include(p => p.Role.PersonalPlanPermissions)
                    .Include(p => p.Address)
                    .Include(p => p.TaxiInformation)
                    .Include(p => p.TaxiInformation.Select(n => n.TaxiCompany))
                    .Include(p => p.Notes)
                    .Include(p => p.ServiceLines)
                    .Include(p => p.ServiceLines.Select(n => n.ServiceType))
                    .Include(p => p.ServiceLines.Select(n => n.NASC))
                    .FirstOrDefault(u => u.Id == id);

                if (userEntity != null)
                {
                    user = Raldalio.Entity.Mapper.MapUser(userEntity);
                }
            }

            return user;
        }        

        public List<Raldalio.Entity.Items.User> GetUsersByRole(Raldalio.Shared.Enums.Administration.RoleType roleType, bool includeTerminated = false)
        {
            List<Raldalio.Entity.Items.User> users = null;

            using (var db = DbContextFactory.Create())
            {
                var userEntities = db.Users
                    .Include(p => p.Contractor)
                    .Include(p => p.Parent)
                    .Include(p => p.Role)
                    .Include(p => p.Address)
                    .Include(p => p.Profile)
                    .Include(p => p.NextOfKin)
                    .Include(p => p.HumanResources)
                    .Where(u => (u.Role.RoleType & roleType) != 0)
                    .ToList();

                // The terminated filter runs in memory after ToList, so terminated users are still
                // read from the database before being dropped here.
                if(!includeTerminated)
                {
                    userEntities = userEntities.Where(u => u.Terminated == false).ToList();
                }

                if (userEntities != null)
                {
                    users = userEntities.Select(p => Raldalio.Entity.Mapper.MapUser(p)).ToList();
                }
            }

            return users;
        }

        /// <summary>
        /// Returns every user whose role has the SupportWorker bit, terminated users included, with
        /// role and human resources loaded for the mapper.
        /// </summary>
        public List<User> GetPayrollUsers()
        {
            List<User> users = null;
            using (var db = DbContextFactory.Create())
            {
                var userEntities = db.Users
                    .Include(p => p.Role)
                    .Include(p => p.HumanResources)
                    .Where(u => (u.Role.RoleType & RoleType.SupportWorker) != 0)
                    .ToList();

                if (userEntities != null)
                {
                    users = userEntities.Select(p => Raldalio.Entity.Mapper.MapUser(p)).ToList();
                }

                return users;
            }
        }
        
        public void ClearAndRefreshMyStaff(int clientId)
        {
            using (var dbContext = DbContextFactory.Create())
            {
                // Rows with Admin status are kept. Only the other links of this client are
                // removed, and they are saved before the rebuild.
                var myStaff = dbContext.MyUsers.Where(m => m.ClientUserId == clientId && m.Status != Raldalio.Shared.Enums.User.MyUserStatus.Admin).ToList();
                dbContext.MyUsers.RemoveRange(myStaff);
                dbContext.SaveChanges();
            }
            // UpdateMyStaff is called after the deleting context has been disposed, so it starts
            // from the saved state that keeps only the admin rows.
            UpdateMyStaff(clientId);
        }

        public void RefreshAllClientsMyStaff()
        {
            using (var dbContext = DbContextFactory.Create())
            {
                // Client ids are read into a list first, so the loop does not iterate an open
                // query while UpdateMyStaff runs for each client.
                var clientIds = dbContext.Users.Where(u => u.Role != null && u.Role.RoleType.HasFlag(RoleType.Client)).Select(u => u.Id).ToList();
                foreach (var clientId in clientIds)
                {
                    // An exception for one client is caught and ignored, so the remaining clients
                    // are still processed.
                    try
                    {
                        UpdateMyStaff(clientId);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
