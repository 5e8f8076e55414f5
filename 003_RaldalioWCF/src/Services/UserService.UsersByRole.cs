using Raldalio.Data;
using Raldalio.Entity;
using System;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.General;
using Raldalio.Utilities;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Forms;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// This service should include all methods that take place in the context of user administration. This includes user profile 
    /// control as well as employment functions (roles and disabilitites, rosters for employees, budgeting, etc.)
    /// </summary>
    public partial class UserService : IUserContract
    {
        //GET Calls - Sorted Alphabetically
        /******************************************************************************/

        public List<Entity.Items.User> GetUsersByRoleId(RoleType roleType, int roleId, int id, bool includeTerminated = false)
        {
            List<Entity.Items.User> returnResult = null;

            using (RaldalioDevDB dbRaldalio = DbContextFactory.Create())
            {
                //Pull the role with its permissions
                RoleEntity role = dbRaldalio.Roles
                    .Include(p => p.AdministrationPermissions)
                    .Include(p => p.DocumentPermissions)
                    .Include(p => p.FormPermissions)
                    .Include(p => p.ServicePermissions)
                    .Include(p => p.GeneralPermissions)
                    .Include(p => p.PersonalPlanPermissions)
                    .Include(p => p.RosterPermissions)
                    .Include(p => p.UserPermissions)
                    .SingleOrDefault(p => p.Id == roleId);

                IEnumerable<UserEntity> retVal = null;
                if (roleType.HasFlag(RoleType.Staff))
                {
                    //User needs to be looking for staff users
                    if (role.RoleType.HasFlag(RoleType.Staff))
                    {
                        //User is a staff user
                        if (role.UserPermissions.ViewAllEmployees)
                        {
                            retVal = dbRaldalio.Users
                            .Include(p => p.Parent)
                            .Include(p => p.PhotoId)
                            .Include(p => p.Address)
                            .Include(p => p.Role)
                                                .ToList()
                                                .Where(u => u.Role.RoleType.HasAny(roleType));
                        }
                        else
                        {
                            //User doesn't have permission to view all employees, so only return the logged in user
                            retVal = dbRaldalio.Users
                                                .Include(p => p.Parent)
                                                .Include(p => p.PhotoId)
                                                .Include(p => p.Address)
                                                .Include(p => p.Role)
                                                .ToList()
                                                .Where(u => u.Role.RoleType.HasAny(roleType) && u.Id == id);
                        }
                    }
                    else
                    {
                        //User needs to be looking for staff, but is a client, so return the current staff of the user
                        returnResult = GetCurrentStaff(id);
                    }
                }
                else if (roleType.HasFlag(RoleType.Client))
                {
                    //Checking for client roles
                    if (role.RoleType.HasFlag(RoleType.Staff))
                    {
                        if (role.UserPermissions.ViewAllClients)
                        {
                            retVal = dbRaldalio.Users
                                            .Include(p => p.Parent)
                                            .Include(p => p.Disabilities)
                                            .Include(p => p.PhotoId)
                                            .Include(p => p.Address)
                                            .Include(p => p.Role)
                                            .ToList()
                                            .Where(u => u.Role.RoleType.HasAny(roleType));
                        }
                        else
                        {
                            //Looking for clients, but doesn't have permission, so return ones assigned to user
                            returnResult = GetCurrentClients(id);
                        }
                    }
                    else
                    {
                        //Looking for clients but is client so only return info on the logged in user
                        retVal = dbRaldalio.Users
                                            .Include(p => p.Parent)
                                            .Include(p => p.Disabilities)
                                            .Include(p => p.PhotoId)
                                            .Include(p => p.Address)
                                            .Include(p => p.Role)
                                            .ToList()
                                            .Where(u => u.Role.RoleType.HasAny(roleType) && u.Id == id);
                    }
                }
                if(retVal != null)
                {
                    //In roster, we don't want to include the terminated users
                    if (!includeTerminated)
                    {
                        retVal = retVal.Where(u => DateTime.Today <= u.TerminationDate ||
                                                        (u.TerminationDate == null || u.TerminationDate == DateTime.MinValue));
                    }

                    returnResult = retVal.ToList()
                                        .Select(p => Mapper.MapUser(p, null))
                                        .ToList();
                }
                return returnResult;
            }
        }

        public List<Entity.Items.User> GetUsersByStartDate(RoleType roleType, DateTime minimum, DateTime maximum)
        {
            List<Entity.Items.User> returnResult = null;

            using (RaldalioDevDB dbRaldalio = DbContextFactory.Create())
            {
                var retVal = dbRaldalio.Users
                                .Include(p => p.Parent)
                                .Include(p => p.Role)
                                .AsNoTracking()
                                .ToList()
                                .Where(u => u.EmploymentStartDate >= minimum && u.EmploymentStartDate <= maximum
                                ); 

                if (retVal != null)
                {
                    returnResult = retVal.ToList()
                                        .Select(p => Mapper.MapUser(p, null))
                                        .ToList();
                }
                return returnResult;
            }
        }


        //POST Calls
        /******************************************************************************/

        public int UpdateExit(Entity.Items.Exit exit, bool terminateClient, int auditUserId)
        {
            ExitEntity newexit = Mapper.MapExit(exit);

            using (RaldalioDevDB dbRaldalio = DbContextFactory.Create())
            {
                //For some reason, when you pass in an object, the returned one is null, though with normal pulling of an "old" object that already had a 
                //selected value, it returns successfully. So, for now, we're having to do a logic check to determine if it's an entirely new entity, or a 
                //current one that's being updated  
                newexit.ServiceCode = dbRaldalio.ServiceTypes.Single(p => p.Id == exit.ServiceCode.Id);

                if (newexit.Id == 0)
                {
                    //Add new one
                    dbRaldalio.Exits.Add(newexit);
                    //Commit the changes
                    dbRaldalio.SaveChanges();
                    //Audit                    
                    AuditTrail.Audit(dbRaldalio, auditUserId, null, newexit.UserId, newexit.Id, AuditObject.Exits, AuditType.Insert);
                }
                else
                {
                    //Pull previous data
                    ExitEntity oldexit = dbRaldalio.Exits.AsNoTracking().SingleOrDefault(p => p.Id == exit.Id).Clone();                    
                    //Update
                    dbRaldalio.Entry(newexit).State = EntityState.Modified;
                    //Commit the changes
                    dbRaldalio.SaveChanges();
                    //Audit

                    AuditTrail.Audit(dbRaldalio, auditUserId, null, newexit.UserId, newexit.Id, AuditObject.Exits, AuditType.Update, oldexit, newexit);
                }
                
                if (terminateClient)
                {
                    //Terminate user here
                    UserEntity user = dbRaldalio.Users.Single(p => p.Id == exit.UserId);
                    user.TerminationDate = newexit.ExitDate;
                }
                //Commit
                dbRaldalio.SaveChanges();
            }

            return newexit.Id;
        }

        public int UpdateNextOfKin(Entity.Items.NextOfKin nextOfKin, int auditUserId)
        {
            NextOfKinEntity newNextOfKin = Mapper.MapNextOfKin(nextOfKin);

            using (RaldalioDevDB dbRaldalio = DbContextFactory.Create())
            {
                if (newNextOfKin.Id == 0)
                {
                    //Add new one
                    dbRaldalio.NextOfKin.Add(newNextOfKin);
                    //Commit the changes
                    dbRaldalio.SaveChanges();

                    //Audit the insert
                    AuditTrail.Audit(dbRaldalio, auditUserId, null, newNextOfKin.UserId, newNextOfKin.Id, AuditObject.NextOfKin, AuditType.Insert);

                }
                else
                {
                    //Pull previous data
                    NextOfKinEntity oldnext = dbRaldalio.NextOfKin.AsNoTracking().SingleOrDefault(p => p.Id == nextOfKin.Id).Clone();

                    //Update
                    dbRaldalio.Entry(newNextOfKin).State = EntityState.Modified;
                    //Commit the changes
                    dbRaldalio.SaveChanges();

                    //Audit the change
                    AuditTrail.Audit(dbRaldalio, auditUserId, null, newNextOfKin.UserId, newNextOfKin.Id, AuditObject.NextOfKin, AuditType.Update, oldnext, newNextOfKin);                    
                }

                dbRaldalio.SaveChanges();
            }

            return newNextOfKin.Id; ;
        }

        public int UpdateStaffReview(Entity.Items.StaffReview review)
        {
            StaffReviewEntity newRev = Mapper.MapStaffReview(review);
            List<StaffReviewEntity> revs = new List<StaffReviewEntity>();

            using (RaldalioDevDB dbRaldalio = DbContextFactory.Create())
            {
                if (newRev.Id == 0)
                {
                    //Add new one
                    dbRaldalio.StaffReviews.Add(newRev);
                }
                else
                {
                    //Update
                    dbRaldalio.Entry(newRev).State = EntityState.Modified;
                }
                //Commit the changes
                dbRaldalio.SaveChanges();
            }


            //AUTO-SCHEDULE NEXT REVIEW
            using (RaldalioDevDB dbRaldalio = DbContextFactory.Create())
            {
                
                //Get a list of existing ones, so we know where to start, if there is an existing record
                revs = new List<StaffReviewEntity>();
                revs = dbRaldalio.StaffReviews.Where(p => p.UserId == newRev.UserId).ToList();
                UserEntity user = dbRaldalio.Users.SingleOrDefault(p => p.Id == newRev.UserId);

                //Determine if we need to set up another review - check if we have records, and that most recent record had a completion date
                if (revs.Count > 0 && revs.Last().CompletedDate != DateTime.MinValue)
                {
                    //Create a new review
                    StaffReviewEntity newReview = new StaffReviewEntity();
                    newReview.UserId = newRev.UserId;

                    //Increment the review
                    newReview.ReviewType = revs.Last().ReviewType == StaffReviewType.Annual ? StaffReviewType.Annual : revs.Last().ReviewType + 1;
                    //Determine review date based on last review type
                    //If we haven't done the first two Days 30/60, then we want to be within a certain number of days after employment start
                    //otherwise, the review will be scheduled annually based on the employment date.
                    if (revs.Last().ReviewType < StaffReviewType.Sixty)
                    {
                        newReview.ReviewDate = user.EmploymentStartDate.Value.AddMonths((int)revs.Last().ReviewType + 2);
                    }
                    else
                    {
                        //Compare the last completion date with the employment date to determine next review
                        DateTime next = (DateTime)user.EmploymentStartDate;
                        while (next < revs.Last().CompletedDate)
                        {
                            next = next.AddYears(1);
                        }
                        newReview.ReviewDate = next;
                    }
                    //Store new one
                    dbRaldalio.StaffReviews.Add(newReview);
                    dbRaldalio.SaveChanges();
                }
            }

            return newRev.Id;
        }
    }
}
