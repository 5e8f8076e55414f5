/*
 * Saves the edited parts of a user record (staff reviews, human-resources data, address,
 * disabilities) and reads the links between client and staff users. Each method opens its own
 * context from DbContextFactory, loads the current rows, and reconciles them with the incoming
 * User contract object through Mapper. It then saves once, or twice when a follow-up staff review
 * is scheduled. Address and human-resources edits are also recorded through AuditTrail before
 * saving.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.General;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.WCF.Extensions;
using Raldalio.Shared.Enums.Forms;
using System.Data.Entity;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        /// <summary>
        /// Reconciles the user's staff reviews with the stored ones by Id. It then schedules the
        /// next review once the latest stored review has a completed date.
        /// </summary>
        private void UpdateReviews(User user)
        {
            // The stored reviews are read with AsNoTracking, so they start detached; setting an
            // entry's State below attaches each one to this context.
            using (var context = DbContextFactory.Create())
            {
                //Load previous reviews from database
                ICollection<StaffReviewEntity> oldValues = context.Users.AsNoTracking().Include(s => s.StaffReviews).FirstOrDefault(s => s.Id == user.Id).StaffReviews;
                List<StaffReviewEntity> newValues = user.StaffReviews.ToList().Select(p =>
                {
                    return Mapper.MapStaffReview(p);
                }).ToList();

                // The Except overloads take an Id selector, so rows are matched by Id: a stored Id
                // missing from the incoming list is removed, and an incoming Id absent from
                // storage is added.
                IEnumerable<StaffReviewEntity> removedAddresses = oldValues.ToList().Except(newValues, nok => nok.Id);
                IEnumerable<StaffReviewEntity> addedAddresses = newValues.Except(oldValues.ToList(), nok => nok.Id);
                // Whatever is neither removed nor added shares an Id with a stored row and is
                // treated as an update.
                IEnumerable<StaffReviewEntity> updatedAddresses = newValues.Except(addedAddresses, nok => nok.Id);

                //Delete
                removedAddresses.ToList().ForEach(nok =>
                {
                    context.Entry(nok).State = EntityState.Deleted;
                });

                //Add
                addedAddresses.ToList().ForEach(nok =>
                {
                    context.Entry(nok).State = EntityState.Added;
                });

                //Update
                foreach (StaffReviewEntity address in updatedAddresses)
                {
                    // Find returns a tracked copy, and SetValues copies the incoming scalar values
                    // onto it so SaveChanges writes only the changed columns.
                    StaffReviewEntity attached = context.StaffReviews.Find(address.Id);

                    if (attached != null)
                    {
                        context.Entry(attached).CurrentValues.SetValues(address);
                    }
                }

                // Saved first, so the query below also sees reviews added or deleted in this call.
                context.SaveChanges();
                List<StaffReviewEntity> lStaffReviews = new List<StaffReviewEntity>();
                lStaffReviews = context.StaffReviews.Where(p => p.UserId == user.Id).ToList();
                // A new review is created only when the last review in the list has a
                // CompletedDate set, meaning it is no longer the DateTime.MinValue default.
                if (lStaffReviews.Count > 0 && lStaffReviews.Last().CompletedDate != DateTime.MinValue)
                {
                    StaffReviewEntity lStaffReview = new StaffReviewEntity();
                    lStaffReview.UserId = user.Id;
                    // Advances to the next enum member, but Eighteen_Months repeats once it is
                    // reached.
                    lStaffReview.ReviewType = lStaffReviews.Last().ReviewType != StaffReviewType.Eighteen_Months ? lStaffReviews.Last().ReviewType + 1 : StaffReviewType.Eighteen_Months;
                    // For a last review of integer value n, the date is n+2 months after
                    // employment start; after Six_Months it is 12 months. If EmploymentStartDate
                    // is null, .Value throws InvalidOperationException.
                    if (lStaffReviews.Last().ReviewType != StaffReviewType.Six_Months)
                        lStaffReview.ReviewDate = (user.EmploymentStartDate?.AddMonths(((int)lStaffReviews.Last().ReviewType + 2))).Value;
                    else
                        lStaffReview.ReviewDate = (user.EmploymentStartDate?.AddMonths(12)).Value;
                    context.StaffReviews.Add(lStaffReview);
                    context.SaveChanges();
                }
            }
        }
        /// <summary>
        /// Replaces the user's human-resources row by deleting any stored one and inserting the
        /// mapped incoming one. It audits the old and new values and returns lMRN.
        /// </summary>
        private string UpdateHumanResources(User user, int auditUserId)
        {
            string lMRN = string.Empty;
            using (var context = DbContextFactory.Create())
            {
                HumanResourceEntity oldValue = context.HumanResources.Include(p => p.User).Where(addr => addr.UserId == user.Id).FirstOrDefault();

                // The included User entry is set to Unchanged so deleting the HR row writes no
                // change to the user.
                if (oldValue != null)
                    context.Entry(oldValue.User).State = EntityState.Unchanged;

                if (oldValue != null)
                    context.Entry(oldValue).State = EntityState.Deleted;

                if (user.HumanResources != null)
                    context.HumanResources.Add(Mapper.MapHumanResources(user.HumanResources));

                // The old value is cloned before SaveChanges removes the row. newData is a second
                // mapped instance, separate from the one added above.
                AuditTrail.Audit(db: context,
                                 auditUserId: auditUserId,
                                 clientId: user.Id,
                                 staffId: null,
                                 objectId: user.Id,
                                 auditObject: AuditObject.Staff,
                                 auditType: AuditType.Update,
                                 oldData: oldValue?.Clone(),
                                 newData: Mapper.MapHumanResources(user.HumanResources));
                context.SaveChanges();
            }
            return lMRN;
        }
        /// <summary>
        /// Replaces the user's address with the same delete-then-insert pattern and audits it under
        /// AuditObject.Clients.
        /// </summary>
        public void UpdateAddress(User user, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {
                AddressEntity oldValue = context.Addresses.Include(p => p.User).Where(addr => addr.UserId == user.Id).FirstOrDefault();
                if (oldValue != null)
                    context.Entry(oldValue.User).State = EntityState.Unchanged;

                if (oldValue != null)
                    context.Entry(oldValue).State = EntityState.Deleted;

                if (user.Address != null)
                    context.Addresses.Add(Mapper.MapAddress(user.Address));

                AuditTrail.Audit(db: context,
                                 auditUserId: auditUserId,
                                 clientId: null,
                                 staffId: null,
                                 objectId: user.Id,
                                 auditObject: AuditObject.Clients,
                                 auditType: AuditType.Update,
                                 oldData: oldValue?.Clone(),
                                 newData: Mapper.MapAddress(user.Address));
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Syncs the user's disability links by editing the tracked user's Disabilities collection.
        /// The disability rows themselves are neither inserted nor deleted here.
        /// </summary>
        public void UpdateDisabilities(User user)
        {
            using (var context = DbContextFactory.Create())
            {
                var currentDisabilities = context.Users.Include(p => p.Disabilities).FirstOrDefault(s => s.Id == user.Id).Disabilities;
                var _newDisab = user.Disabilities.ToList().Select(p =>
                {
                    return Mapper.MapDisability(p);
                }).ToList();

                var deletedItems = currentDisabilities.Except(_newDisab, dis => dis.Id).ToList();
                var addedItems = _newDisab.Except(currentDisabilities, dis => dis.Id).ToList();

                // Removing an item from the tracked collection removes only the link when
                // SaveChanges runs.
                deletedItems.ForEach(c => {
                    currentDisabilities.Remove(c);
                });

                foreach (var addedItem in addedItems)
                {
                    var item = context.Entry(addedItem);
                    // Mapped disabilities are attached as Unchanged, so adding them creates links
                    // to existing rows rather than inserting new disabilities.
                    if (item.State == EntityState.Detached)
                    {
                        context.Disabilities.Attach(addedItem);
                    }
                    currentDisabilities.Add(addedItem);
                }
                context.SaveChanges();
            }
        }

        public List<MyUser> GetMyUsersByClientId(int clientId)
        {
            var lMyUsers = new List<MyUser>();
            using (var context = DbContextFactory.Create())
            {
                // ToList runs the query before mapping, so Mapper runs in memory. ClientUser,
                // StaffUser and StaffUser.Parent are loaded eagerly because the context is
                // disposed before the list is returned.
                lMyUsers = context.MyUsers.Include(p => p.ClientUser).Include(p => p.StaffUser).Include(p => p.StaffUser.Parent).Where(p => p.ClientUserId == clientId).ToList().Select(d => { return Mapper.MapMyUser(d); }).ToList();
            }
            return lMyUsers;
        }
        public List<MyUser> GetMyUsersByStaffId(int staffId)
        {
            var lMyUsers = new List<MyUser>();
            using (var context = DbContextFactory.Create())
            {
                // The same query as GetMyUsersByClientId, filtered on StaffUserId instead.
                lMyUsers = context.MyUsers.Include(p => p.ClientUser).Include(p => p.StaffUser).Include(p => p.StaffUser.Parent).Where(p => p.StaffUserId == staffId).ToList().Select(d => { return Mapper.MapMyUser(d); }).ToList();
            }
            return lMyUsers;
        }
    }
}
