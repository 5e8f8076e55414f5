/*
 * Returns the users visible to a given user id, chosen by two flags on the role's user
 * permissions, and maps each one to the contract's user item. With both flags set it returns every
 * employee and client. Otherwise it combines the user's own record with the other party of that
 * user's appointments starting no earlier than seven days ago. Terminated users are then dropped
 * unless the caller asks for them, and mapping runs while the database context is still open.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        /// <summary>
        /// The role decides which branch runs, and id is the user whose own record and appointments
        /// are looked up; includeTerminated left false removes users whose termination date has
        /// passed.
        /// </summary>
        public List<Entity.Items.User> GetUsersByPermission(Role role, int id, bool includeTerminated = false)
        {
            List<Entity.Items.User> result = null;
            using (var db = DbContextFactory.Create())
            {
                List<UserEntity> users = new List<UserEntity>();
                // When both flags are set, the whole Users table is read with its related records,
                // then filtered in memory to users whose role type has the Employee or Client bit;
                // other role types are left out.
                if (role.UserPermissions.ViewAllEmployees && role.UserPermissions.ViewAllClients)
                {
                    users.AddRange(db.Users
                        .Include(p => p.Parent)
                        .Include(p => p.NextOfKin)
                        .Include(p => p.Profile)
                        .Include(p => p.HumanResources)
                        .Include(p => p.Address)
                        .Include(p => p.Role).ToList()
                        .Where(u => (u.Role.RoleType & (Shared.Enums.Administration.RoleType.Employee | Shared.Enums.Administration.RoleType.Client)) != 0));
                }
                else
                {
                    // The requested user is added with only its role loaded; SingleOrDefault
                    // throws if more than one user has this id.
                    var user = db.Users.Include(p => p.Role).SingleOrDefault(p => p.Id == id);
                    users.Add(user);
                    if (role.UserPermissions.ViewAllEmployees)
                    {
                        // The user's row is added again here, this time with Parent, NextOfKin,
                        // Profile, HumanResources and Address loaded; ToList comes before Where,
                        // so every user row is read before the filter by id.
                        users.AddRange(db.Users
                        .Include(p => p.Parent)
                        .Include(p => p.NextOfKin)
                        .Include(p => p.Profile)
                        .Include(p => p.HumanResources)
                        .Include(p => p.Address)
                        .Include(p => p.Role).ToList()
                        .Where(u => u.Id == id));
                        // The cut-off is midnight seven days before today, so appointments from
                        // the past week and all later ones count; Distinct keeps a client with
                        // several such appointments once.
                        DateTime date = DateTime.Today.AddDays(-7);
                        users.AddRange(db.Appointments
                            .Include(p => p.Client)
                            .Include(p => p.Client.Parent)
                            .Include(p => p.Client.NextOfKin)
                            .Include(p => p.Client.Role)
                            .Include(p => p.Client.Profile)
                            .Include(p => p.Client.HumanResources)
                            .Include(p => p.Client.Address)
                            .Where(p => p.StaffId == id && p.Client.Role.RoleType.HasFlag(Shared.Enums.Administration.RoleType.Client) && p.Start >= date)
                            .Select(p => p.Client).Distinct());
                    }
                    else if (role.UserPermissions.ViewAllClients)
                    {
                        // Mirrors the employee branch: the result holds the staff on this client's
                        // appointments from the cut-off onward, where the staff role has the
                        // Employee bit.
                        users.AddRange(db.Users
                        .Include(p => p.Parent)
                        .Include(p => p.NextOfKin)
                        .Include(p => p.Profile)
                        .Include(p => p.HumanResources)
                        .Include(p => p.Address)
                        .Include(p => p.Role).ToList()
                        .Where(p => p.Id == id));
                        DateTime date = DateTime.Today.AddDays(-7);
                        users.AddRange(db.Appointments
                            .Include(p => p.Staff)
                            .Include(p => p.Staff.Parent)
                            .Include(p => p.Staff.NextOfKin)
                            .Include(p => p.Staff.Profile)
                            .Include(p => p.Staff.HumanResources)
                            .Include(p => p.Staff.Address)
                            .Include(p => p.Staff.Role)
                            .Where(p => p.ClientId == id && p.Staff.Role.RoleType.HasFlag(Shared.Enums.Administration.RoleType.Employee) && p.Start >= date)
                            .Select(p => p.Staff).Distinct());
                    }
                    else
                    {
                        // With neither flag, both directions are collected: the clients this user
                        // served as staff and the staff who served this user as a client, with the
                        // same seven-day cut-off.
                        DateTime date = DateTime.Today.AddDays(-7);
                        users.AddRange(db.Appointments
                            .Include(p => p.Client)
                            .Where(p => p.StaffId == id && p.Client.Role.RoleType.HasFlag(Shared.Enums.Administration.RoleType.Client) && p.Start >= date)
                            .Select(p => p.Client)
                            .Include(p => p.Parent)
                            .Include(p => p.NextOfKin)
                            .Include(p => p.Profile)
                            .Include(p => p.HumanResources)
                            .Include(p => p.Address)
                            .Include(p => p.Role)
                            .Distinct());
                        // Staff appointments are read into memory first, so Distinct compares
                        // entity instances; a tracking context returns one instance per key, so
                        // repeated staff collapse to one.
                        List<AppointmentEntity> appointments = db.Appointments
                            .Include(p => p.Staff)
                            .Include(p => p.Staff.Parent)
                            .Include(p => p.Staff.NextOfKin)
                            .Include(p => p.Staff.Profile)
                            .Include(p => p.Staff.HumanResources)
                            .Include(p => p.Staff.Address)
                            .Include(p => p.Staff.Role)
                            .Where(p => p.ClientId == id && p.Staff.Role.RoleType.HasFlag(Shared.Enums.Administration.RoleType.Employee) && p.Start >= date).ToList();
                        users.AddRange(appointments.Select(p => p.Staff).Distinct());
                    }
                }
                if (!includeTerminated)
                {
                    // A termination date of today or later keeps the user, and DateTime.MinValue
                    // is treated like no date; for example, a date of yesterday drops the user,
                    // while today keeps them.
                    users = users.Where(u => (!u.TerminationDate.HasValue || DateTime.Today <= u.TerminationDate.Value || u.TerminationDate == DateTime.MinValue)).ToList();
                }

                if (users != null)
                {
                    // Each entity is mapped inside the using block, before the context is
                    // disposed.
                    result = users.ToList().Select(p => Mapper.MapUser(p)).ToList();
                }
            }
            return result;
        }
    }
}
