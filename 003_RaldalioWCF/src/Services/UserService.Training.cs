/*
 * Reads and writes a user's ethnicities, languages, staff training, about-me and taxi records
 * through short-lived contexts from DbContextFactory, converting between contract types and
 * entities with Mapper. Each method opens its own context and disposes it before returning, so no
 * entity stays tracked between calls. The single-record Update methods share one pattern: an Id of
 * 0 means insert, any other Id means overwrite the stored row, and each writes an audit entry
 * through AuditTrail. The user-level language and ethnicity methods instead bring the user's link
 * collection into line with the incoming list, and UpdateStaffTraining replaces the user's whole
 * training record together with its child lists.
 */
using Raldalio.WCF.Contracts;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Items;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Shared.Enums.General;
using Raldalio.WCF.Extensions;
using Raldalio.Entity.Entity;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        /// <summary>
        /// Loads the user and its ethnicity collection in one query and maps each entry. An unknown
        /// userId returns the empty list created up front rather than null.
        /// </summary>
        public List<Ethnicity> GetEthnicitiesByUserId(int userId)
        {
            List<Ethnicity> result = new List<Ethnicity>();

            UserEntity userEntity = null;
            using (var db = DbContextFactory.Create())
            {
                userEntity = db.Users.Include(p => p.Ethnicities).FirstOrDefault(p => p.Id == userId);
                if (userEntity != null)
                {
                    result = userEntity.Ethnicities.Select(p => Mapper.MapEthnicities(p)).ToList();
                }
            }

            return result;
        }

        /// <summary>
        /// Same shape as GetEthnicitiesByUserId, for languages: an unknown user gives an empty
        /// list.
        /// </summary>
        public List<Languages> GetLanguagesByUserId(int userId)
        {
            List<Languages> result = new List<Languages>();

            UserEntity userEntity = null;
            using (var db = DbContextFactory.Create())
            {
                userEntity = db.Users.Include(p => p.Languages).FirstOrDefault(p => p.Id == userId);
                if (userEntity != null)
                {
                    result = userEntity.Languages.Select(p => Mapper.MapLanguages(p)).ToList();
                }
            }

            return result;
        }

        /// <summary>
        /// Makes the user's language links match exactly the incoming set, using Id as the key. For
        /// example, stored Ids {1, 2, 3} and incoming {2, 4} remove 1 and 3 and add 4, while 2 is
        /// left alone. Only the links change; the language rows themselves are not edited.
        /// </summary>
        void UpdateUserLanguages(User user)
        {
            using (var db = DbContextFactory.Create())
            {
                UserEntity existingUser = db.Users.Include(p => p.Languages).Where(s => s.Id == user.Id).FirstOrDefault();
                var Newitems = user.Languages.ToList().Select(p => Mapper.MapLanguages(p)).ToList();
                List<LanguageEntity> itemToBeRemove = existingUser.Languages.Except(Newitems, dis => dis.Id).ToList();
                List<LanguageEntity> newItem = Newitems.Except(existingUser.Languages, dis => dis.Id).ToList();

                // Both difference lists are materialized with ToList before any change, so
                // removing from existingUser.Languages does not alter a sequence that is still
                // being enumerated.
                itemToBeRemove.ForEach(c => existingUser.Languages.Remove(c));

                foreach (var ck in newItem)
                {
                    // Mapped entries are new objects the context does not track. Attaching them
                    // marks them Unchanged, so adding them to the collection saves only the link
                    // instead of inserting a duplicate language row.
                    if (db.Entry(ck).State == System.Data.Entity.EntityState.Detached)
                    {
                        db.Languages.Attach(ck);
                    }
                    existingUser.Languages.Add(ck);
                }

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Ethnicity counterpart of UpdateUserLanguages, with the same Id-keyed add/remove steps
        /// and the same attach step for untracked entries.
        /// </summary>
        void UpdateUserEthnicities(User user, int auditUserId)
        {
            using (var db = DbContextFactory.Create())
            {
                UserEntity existingUser = db.Users.Include(p => p.Ethnicities).Where(s => s.Id == user.Id).FirstOrDefault();
                var Newitems = user.Ethnicities.ToList().Select(p => Mapper.MapEthnicities(p)).ToList();
                List<EthnicityEntity> itemToBeRemove = existingUser.Ethnicities.Except(Newitems, dis => dis.Id).ToList();
                List<EthnicityEntity> newItem = Newitems.Except(existingUser.Ethnicities, dis => dis.Id).ToList();

                itemToBeRemove.ForEach(c => existingUser.Ethnicities.Remove(c));

                foreach (var ck in newItem)
                {
                    if (db.Entry(ck).State == System.Data.Entity.EntityState.Detached)
                    {
                        db.Ethnicities.Attach(ck);
                    }
                    existingUser.Ethnicities.Add(ck);
                }

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Inserts or overwrites one ethnicity record and returns its Id. An Id of 0 selects
        /// insert; any other value is treated as an existing row, and all of its columns are
        /// replaced by the mapped values.
        /// </summary>
        public int UpdateEthnicities(Ethnicity ethnicities, int auditUserId)
        {
            var entity = Mapper.MapEthnicities(ethnicities);
            using (var db = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    db.Ethnicities.Add(entity);
                    // SaveChanges runs before the audit call because the store-generated Id is
                    // only written into entity.Id after the insert.
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.Ethnicity, AuditType.Add);
                }
                else
                {
                    // The previous values are read with AsNoTracking, so the context holds no
                    // instance with this key. That lets the mapped entity be attached as Modified
                    // on the next line, and the old and new versions both go to the audit entry.
                    var entityOriginal = db.Ethnicities.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();
                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.Ethnicity, AuditType.Edit, entityOriginal, entity);
                }
            }

            return entity.Id;
        }

        /// <summary>
        /// Same insert-or-overwrite flow as UpdateEthnicities, audited under
        /// AuditObject.UserLanguage.
        /// </summary>
        public int UpdateLanguage(Languages language, int auditUserId)
        {
            var entity = Mapper.MapLanguages(language);
            using (var db = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    db.Languages.Add(entity);
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.UserLanguage, AuditType.Add);
                }
                else
                {
                    var entityOriginal = db.Languages.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();
                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.UserLanguage, AuditType.Edit, entityOriginal, entity);
                }
            }
            return entity.Id;
        }

        /// <summary>
        /// Fetches the user's staff training record with its further, other and health training
        /// lists eagerly included, so all of them come back in one query before mapping.
        /// </summary>
        public StaffTraining GetStaffTraining(int userId)
        {
            StaffTraining result = null;

            using (var context = DbContextFactory.Create())
            {
                result = Mapper.MapStaffTraining(context.StaffTraining
                    .Include(p => p.FurtherTraining)
                    .Include(p => p.OtherTraining)
                    .Include(p => p.HealthTraining)
                    .FirstOrDefault(p => p.UserId == userId));
            }

            return result;
        }

        /// <summary>
        /// Same insert-or-overwrite flow as UpdateEthnicities for a single other-training item,
        /// audited under AuditObject.UserTraining.
        /// </summary>
        public int UpdateOtherTraining(OtherTraining training, int auditUserId)
        {
            var entity = Mapper.MapOtherTraining(training);
            using (var db = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    db.OtherTraining.Add(entity);
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.UserTraining, AuditType.Add);
                }
                else
                {
                    var entityOriginal = db.OtherTraining.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();
                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.UserTraining, AuditType.Edit, entityOriginal, entity);
                }
            }

            return entity.Id;
        }

        /// <summary>
        /// Health-training version of the same insert-or-overwrite flow, also audited as
        /// AuditObject.UserTraining.
        /// </summary>
        public int UpdateHealthTraining(HealthTraining training, int auditUserId)
        {
            var entity = Mapper.MapHealthTraining(training);
            using (var db = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    db.HealthTraining.Add(entity);
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.UserTraining, AuditType.Add);
                }
                else
                {
                    var entityOriginal = db.HealthTraining.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();
                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.UserTraining, AuditType.Edit, entityOriginal, entity);
                }
            }

            return entity.Id;
        }

        /// <summary>
        /// Further-training version of the same insert-or-overwrite flow, also audited as
        /// AuditObject.UserTraining.
        /// </summary>
        public int UpdateFurtherTraining(FurtherTraining training, int auditUserId)
        {
            var entity = Mapper.MapFurtherTraining(training);
            using (var db = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    db.FurtherTraining.Add(entity);
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.UserTraining, AuditType.Add);
                }
                else
                {
                    var entityOriginal = db.FurtherTraining.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();
                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.UserTraining, AuditType.Edit, entityOriginal, entity);
                }
            }

            return entity.Id;
        }

        /// <summary>
        /// Replaces the user's training record rather than merging into it. The existing record and
        /// all its child rows are deleted, and a freshly mapped record built from training is
        /// added, all in the same SaveChanges. When no record exists yet, only the add happens.
        /// </summary>
        public void UpdateStaffTraining(StaffTraining training, int auditUserId)
        {
            using (var db = DbContextFactory.Create())
            {
                StaffTrainingEntity existing = db.StaffTraining.Include(p => p.User).Include(p => p.OtherTraining)
                    .Include(p => p.HealthTraining).Include(p => p.FurtherTraining).Where(p => p.UserId == training.UserId).FirstOrDefault();

                if (existing != null)
                {
                    db.Entry(existing).State = System.Data.Entity.EntityState.Modified;
                }
                if (existing != null)
                {
                    // Children are removed explicitly before the parent is marked Deleted, so the
                    // whole old tree goes out in the single save below. The Deleted state set here
                    // is the one SaveChanges acts on.
                    db.OtherTraining.RemoveRange(existing.OtherTraining);
                    db.HealthTraining.RemoveRange(existing.HealthTraining);
                    db.FurtherTraining.RemoveRange(existing.FurtherTraining);
                    db.Entry(existing).State = System.Data.Entity.EntityState.Deleted;
                }

                if (training != null)
                {
                    db.StaffTraining.Add(Mapper.MapStaffTraining(training));
                }

                // The audit receives the old record (null when none existed) and a separate
                // mapping of the incoming training. It is called before SaveChanges, so the old
                // record is captured while it is still loaded.
                AuditTrail.Audit(db, auditUserId, null, null, training.UserId, AuditObject.UserTraining, AuditType.Edit, existing?.Clone(), Mapper.MapStaffTraining(training));
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Looks up the about-me row by user. With no match, FirstOrDefault hands null to Mapper.
        /// </summary>
        public AboutMe GetAboutMe(int userId)
        {
            AboutMe result = null;

            using (var context = DbContextFactory.Create())
            {
                result = Mapper.MapAboutMe(context.AboutMe.FirstOrDefault(p => p.UserId == userId));
            }

            return result;
        }

        /// <summary>
        /// Insert-or-overwrite for one taxi record, following the UpdateEthnicities pattern and
        /// audited as AuditObject.UserTaxi.
        /// </summary>
        public int UpdateTaxiInformation(TaxiInformation taxi, int auditUserId)
        {
            var entity = Mapper.MapTaxiInformation(taxi);
            using (var db = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    db.TaxiInformation.Add(entity);
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.UserTaxi, AuditType.Add);
                }
                else
                {
                    var entityOriginal = db.TaxiInformation.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();
                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.UserTaxi, AuditType.Edit, entityOriginal, entity);
                }
            }

            return entity.Id;
        }

        public List<TaxiInformation> GetAllTaxiInformation(int userId)
        {
            List<TaxiInformation> results = new List<TaxiInformation>();

            using (var db = DbContextFactory.Create())
            {
                var query = db.TaxiInformation.Include(p => p.TaxiCompany);
                if (query != null)
                {
                    // ToList runs the query with TaxiCompany included before the Where is applied.
                    // The UserId filter therefore runs in memory over every loaded taxi row, not
                    // in the database.
                    results = query.ToList().Where(p => p.UserId == userId).Select(p => Mapper.MapTaxiInformation(p)).ToList();
                }
            }

            return results;
        }
    }
}
