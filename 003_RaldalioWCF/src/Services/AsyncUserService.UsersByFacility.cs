/*
 * Loads users that match the given user types and facilities, and turns each retrieved record into
 * a User for the service contract. LoadAsync awaits the database query, then copies each record's
 * scalar fields and related entities onto a new User. Each user's facilities and service types are
 * gathered from that record's service lines while the database context is still open, and the
 * context is disposed once the list is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Raldalio.Entity.Items;
using Raldalio.WCF.Model;
using Raldalio.WCF.Contracts;
using Raldalio.Shared.Enums.User;
using Raldalio.Entity.Items.Custom;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        #region Get

        public async Task<List<User>> LoadAsync(List<UserType> userTypes, List<int> facilities)
        {
            // The context stays open until the mapping loop ends, because service line navigation
            // such as Bed.Facility is read inside the loop.
            using (RaldalioDevDB db = new RaldalioDevDB())
            {
                List<User> users = new List<User>();
                List<dm<
                    int
                    , string
                    , string
                    , string
                    , string
                    , string
                    , DateTime?
                    , DateTime?
                    , UserType?
                    , Role
                    , Address
                    , List<ServiceLine>
                    , User>>
                    query = await db.RetrieveUserAsync(userTypes, facilities);

                // Declared once but given new instances for each record, so no two users share a
                // list.
                User user;
                List<Facility> facilityList;
                List<ServiceType> serviceTypeList;

                foreach (dm<
                    int
                    , string
                    , string
                    , string
                    , string
                    , string
                    , DateTime?
                    , DateTime?
                    , UserType?
                    , Role
                    , Address
                    , List<ServiceLine>
                    , User>
                    record in query)
                {
                    user = new User();

                    user.UserKey = new Key(ItemType.User, record.User_Key);
                    user.FirstName = record.FirstName;
                    user.MiddleName = record.MiddleName;
                    user.LastName = record.LastName;
                    user.UserName = record.UserName;
                    user.Email = record.Email;
                    user.StartDate = record.StartDate;
                    user.EndDate = record.EndDate;

                    user.Type = record.Type;
                    user.Role = record.Role;
                    user.Address = record.Address;
                    user.Updater = record.Updater;

                    facilityList = new List<Facility>();
                    serviceTypeList = new List<ServiceType>();

                    foreach (ServiceLine serviceLine in record.ServiceLines)
                    {
                        // Facilities are not deduplicated: two service lines on beds in the same
                        // facility add that facility twice.
                        facilityList.Add(serviceLine.Bed.Facility);

                        // Each service type is kept once, in first-seen order; lines with types A,
                        // B, A yield [A, B].
                        if (!serviceTypeList.Contains(serviceLine.ServiceType))
                            serviceTypeList.Add(serviceLine.ServiceType);
                    }

                    user.Facilities = facilityList;
                    user.ServiceTypes = serviceTypeList;
                    users.Add(user);
                }
                // An empty query result gives an empty list, not null.
                return users;
            }
        }
        #endregion
    }
}
