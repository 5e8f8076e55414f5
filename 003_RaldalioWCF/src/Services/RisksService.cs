/*
 * Serves a WCF contract that reads and writes a user's MyLife record, its eight domain records and
 * the rows belonging to each domain. Every operation opens its own context from
 * DbContextFactory.Create and disposes it before returning. The Update*Domain methods and
 * UpdateMyLife replace a user's stored row by marking it Deleted and adding a freshly mapped one,
 * then commit with one SaveChanges. The item methods insert when the mapped Id is 0 and otherwise
 * overwrite the row with that Id, auditing against a no-tracking snapshot. The Get methods look
 * rows up by UserId, eager-load related rows and map entities back to item types through Mapper.
 */
using Raldalio.Data;
using System.Data;
using System.Data.Entity;
using System.Linq;
using Z.EntityFramework.Plus;
using Mapper = Raldalio.Entity.Mapper;
using entity = Raldalio.Entity.Entity;
using item = Raldalio.Entity.Items;
using System.ServiceModel.Activation;
using System.ServiceModel;
using Raldalio.WCF.Contracts;


namespace Raldalio.WCF.Services
{
    /// <summary>
    /// PerCall gives every request a fresh service instance, and the class has no fields, so no
    /// state carries from one call to the next and callers need no call order.
    /// IncludeExceptionDetailInFaults sends exception details back to the client inside faults. The
    /// compatibility attribute lets the service run whether or not ASP.NET compatibility mode is
    /// on.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]
    public class RisksService : IRisksContract
    {
        /// <summary>
        /// Replaces the MyLife row for item.UserId instead of editing it in place. Example: if user
        /// 7 has a stored row and item.UserId is 7, the stored row is removed and a new row built
        /// only from item is inserted. If user 7 has no row, only the insert happens and the audit
        /// gets null as old data.
        /// </summary>
        public void UpdateMyLife(Raldalio.Entity.Items.MyLife item, int auditUserId)
        {
            // The context exists only for this call, and nothing reaches the database until
            // SaveChanges at the end of the block.
            using (var context = DbContextFactory.Create())
            {

                // The lookup matches on UserId and keeps the first match, and Include loads the
                // User navigation along with it.
                Raldalio.Entity.Entity.MyLifeEntity ItemFromDb = context.MyLife.Include(p => p.User).Where(p => p.UserId == item.UserId).FirstOrDefault();

                if(ItemFromDb != null)
					context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Modified;
                
                // The state set here is the one the row has when SaveChanges runs, so the save
                // removes the stored row. The replacement is added as a separate entity below
                // rather than copied onto this one.
                if (ItemFromDb != null)
					context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Deleted;

                // The added row takes all its values from item through Mapper.MapMyLife and does
                // not merge in anything from the stored row.
                if (item != null) 
				context.MyLife.Add(Raldalio.Entity.Mapper.MapMyLife(item));
                
				// The old data is a clone of the loaded row, or null when no row existed, and the
				// new data comes from a second MapMyLife call on item. Audit runs before
				// SaveChanges, so anything it records through this context is committed by the
				// same save.
				AuditTrail.Audit(context, auditUserId, objectId: item.UserId, auditObject: Raldalio.Shared.Enums.General.AuditObject.MyLife, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb?.Clone(), newData: Raldalio.Entity.Mapper.MapMyLife(item));
				
				// This is the single commit point, so the delete, the insert and any audit changes
				// on the context are sent together.
				context.SaveChanges();
            }
        }
        /// <summary>
        /// Applies the same replace pattern to the ChoiceControlDomain row of item.UserId: delete
        /// the stored row if present, add a row mapped from item, audit, then save once.
        /// </summary>
        public void UpdateChoiceControlDomain(Raldalio.Entity.Items.ChoiceControlDomain item, int auditUserId)
        {
            // DbContextFactory.Create returns a RaldalioDevDB, written out here by its full type
            // name.
            using (Raldalio.Data.RaldalioDevDB context = Raldalio.Data.DbContextFactory.Create())
            {

                var entityDomain = Raldalio.Entity.Mapper.MapChoiceControlDomain(item);

                // Loads the domain row for the user together with its MyLife navigation and uses
                // the first match.
                Raldalio.Entity.Entity.ChoiceControlDomainEntity ItemFromDb = context.ChoiceControlDomain
                    .Include(p => p.MyLife)
                    .Where(p => p.UserId == item.UserId)
                    .FirstOrDefault();

                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Modified;

                // The row ends up Deleted, so SaveChanges removes it in the same save that inserts
                // the replacement added next.
                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Deleted;

                // The inserted entity comes from its own MapChoiceControlDomain call on item.
                if (item != null)
                    context.ChoiceControlDomain.Add(Raldalio.Entity.Mapper.MapChoiceControlDomain(item));

                // The audit is keyed by item.UserId and recorded under AuditObject.MyLife with
                // AuditType.Update. It carries the cloned stored row, or null, and a freshly
                // mapped new row.
                AuditTrail.Audit(context, auditUserId, objectId: item.UserId, auditObject: Raldalio.Shared.Enums.General.AuditObject.MyLife, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb?.Clone(), newData: Raldalio.Entity.Mapper.MapChoiceControlDomain(item));

                // One save commits the removal and the insertion together.
                context.SaveChanges();
            }
        }
        /// <summary>
        /// Replaces the CommunitySocialDomain row for item.UserId in the same way, so any value
        /// item does not carry is lost with the deleted row.
        /// </summary>
        public void UpdateCommunitySocialDomain(Raldalio.Entity.Items.CommunitySocialDomain item, int auditUserId)
        {
            using (Raldalio.Data.RaldalioDevDB context = Raldalio.Data.DbContextFactory.Create())
            {

                var entityDomain = Raldalio.Entity.Mapper.MapCommunitySocialDomain(item);

                // The lookup is by UserId, and MyLife is included with the domain row.
                Raldalio.Entity.Entity.CommunitySocialDomainEntity ItemFromDb = context.CommunitySocialDomain
                    .Include(p => p.MyLife)
                    .Where(p => p.UserId == item.UserId)
                    .FirstOrDefault();

                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Modified;

                // Leaves the stored row Deleted for the save below.
                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Deleted;

                if (item != null)
                    context.CommunitySocialDomain.Add(Raldalio.Entity.Mapper.MapCommunitySocialDomain(item));

                // The audit object is MyLife and the key is item.UserId, the same as for the other
                // domain updates.
                AuditTrail.Audit(context, auditUserId, objectId: item.UserId, auditObject: Raldalio.Shared.Enums.General.AuditObject.MyLife, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb?.Clone(), newData: Raldalio.Entity.Mapper.MapCommunitySocialDomain(item));

                // Commits the delete and the insert in one call.
                context.SaveChanges();
            }

            
        }
        /// <summary>
        /// Replaces the CulturalRelationshipsDomain row for item.UserId: the stored row is deleted
        /// and a row mapped from item is inserted in one save.
        /// </summary>
        public void UpdateCulturalRelationshipsDomain(Raldalio.Entity.Items.CulturalRelationshipsDomain item, int auditUserId)
        {
            using (Raldalio.Data.RaldalioDevDB context = Raldalio.Data.DbContextFactory.Create())
            {

                var entityDomain = Raldalio.Entity.Mapper.MapCulturalRelationshipsDomain(item);

                // Finds the user's current row, if any, with its MyLife navigation.
                Raldalio.Entity.Entity.CulturalRelationshipsDomainEntity ItemFromDb = context.CulturalRelationshipsDomain
                    .Include(p => p.MyLife)
                    .Where(p => p.UserId == item.UserId)
                    .FirstOrDefault();

                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Modified;

                // The Deleted state makes SaveChanges remove the stored row.
                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Deleted;

                if (item != null)
                    context.CulturalRelationshipsDomain.Add(Raldalio.Entity.Mapper.MapCulturalRelationshipsDomain(item));

                // The clone holds the values before replacement, and the new data is mapped again
                // from item.
                AuditTrail.Audit(context, auditUserId, objectId: item.UserId, auditObject: Raldalio.Shared.Enums.General.AuditObject.MyLife, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb?.Clone(), newData: Raldalio.Entity.Mapper.MapCulturalRelationshipsDomain(item));

                context.SaveChanges();
            }
        }
        /// <summary>
        /// Replaces the DailyLivingDomain row for item.UserId with one mapped from item.
        /// </summary>
        public void UpdateDailyLivingDomain(Raldalio.Entity.Items.DailyLivingDomain item, int auditUserId)
        {
            using (Raldalio.Data.RaldalioDevDB context = Raldalio.Data.DbContextFactory.Create())
            {

                var entityDomain = Raldalio.Entity.Mapper.MapDailyLivingDomain(item);

                // The first row whose UserId matches is loaded, with MyLife included.
                Raldalio.Entity.Entity.DailyLivingDomainEntity ItemFromDb = context.DailyLivingDomain
                    .Include(p => p.MyLife)
                    .Where(p => p.UserId == item.UserId)
                    .FirstOrDefault();

                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Modified;

                // The stored row is scheduled for removal.
                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Deleted;

                // The new row is added, so after saving the user's DailyLivingDomain row holds
                // exactly item's mapped values.
                if (item != null)
                    context.DailyLivingDomain.Add(Raldalio.Entity.Mapper.MapDailyLivingDomain(item));

                // Audits against the cloned stored row before the save commits.
                AuditTrail.Audit(context, auditUserId, objectId: item.UserId, auditObject: Raldalio.Shared.Enums.General.AuditObject.MyLife, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb?.Clone(), newData: Raldalio.Entity.Mapper.MapDailyLivingDomain(item));

                context.SaveChanges();
            }
        }
        /// <summary>
        /// Replaces the EmotionalBehaviourWellbeingDomain row for item.UserId, mapping through
        /// MapEmotionalBehaviourDomain.
        /// </summary>
        public void UpdateEmotionalBehaviourWellbeingDomain(Raldalio.Entity.Items.EmotionalBehaviourWellbeingDomain item, int auditUserId)
        {
            using (Raldalio.Data.RaldalioDevDB context = Raldalio.Data.DbContextFactory.Create())
            {

                var entityDomain = Raldalio.Entity.Mapper.MapEmotionalBehaviourDomain(item);

                // Loads the current row and its MyLife navigation by UserId.
                Raldalio.Entity.Entity.EmotionalBehaviourWellbeingDomainEntity ItemFromDb = context.EmotionalBehaviourWellbeingDomain
                    .Include(p => p.MyLife)
                    .Where(p => p.UserId == item.UserId)
                    .FirstOrDefault();

                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Modified;

                // The stored row is marked for removal by the save.
                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Deleted;

                if (item != null)
                    context.EmotionalBehaviourWellbeingDomain.Add(Raldalio.Entity.Mapper.MapEmotionalBehaviourDomain(item));

                // The new data again comes from MapEmotionalBehaviourDomain, which also maps the
                // inserted row.
                AuditTrail.Audit(context, auditUserId, objectId: item.UserId, auditObject: Raldalio.Shared.Enums.General.AuditObject.MyLife, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb?.Clone(), newData: Raldalio.Entity.Mapper.MapEmotionalBehaviourDomain(item));

                context.SaveChanges();
            }
        }
        /// <summary>
        /// Replaces the EmploymentDomain row for item.UserId by deleting the stored row and
        /// inserting one mapped from item.
        /// </summary>
        public void UpdateEmploymentDomain(Raldalio.Entity.Items.EmploymentDomain item, int auditUserId)
        {
            using (Raldalio.Data.RaldalioDevDB context = Raldalio.Data.DbContextFactory.Create())
            {

                var entityDomain = Raldalio.Entity.Mapper.MapEmploymentDomain(item);

                // Matches on UserId and includes MyLife.
                Raldalio.Entity.Entity.EmploymentDomainEntity ItemFromDb = context.EmploymentDomain
                    .Include(p => p.MyLife)
                    .Where(p => p.UserId == item.UserId)
                    .FirstOrDefault();

                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Modified;

                // The stored row is deleted when the save runs.
                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Deleted;

                if (item != null)
                    context.EmploymentDomain.Add(Raldalio.Entity.Mapper.MapEmploymentDomain(item));

                // The audit pairs the cloned stored row with a newly mapped object.
                AuditTrail.Audit(context, auditUserId, objectId: item.UserId, auditObject: Raldalio.Shared.Enums.General.AuditObject.MyLife, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb?.Clone(), newData: Raldalio.Entity.Mapper.MapEmploymentDomain(item));

                context.SaveChanges();
            }
        }
        /// <summary>
        /// Replaces the LivingSituationDomain row for item.UserId in one save.
        /// </summary>
        public void UpdateLivingSituationDomain(Raldalio.Entity.Items.LivingSituationDomain item, int auditUserId)
        {
            using (Raldalio.Data.RaldalioDevDB context = Raldalio.Data.DbContextFactory.Create())
            {

                var entityDomain = Raldalio.Entity.Mapper.MapLivingSituationDomain(item);

                // Finds the user's existing LivingSituationDomain row, with MyLife, if one exists.
                Raldalio.Entity.Entity.LivingSituationDomainEntity ItemFromDb = context.LivingSituationDomain
                    .Include(p => p.MyLife)
                    .Where(p => p.UserId == item.UserId)
                    .FirstOrDefault();

                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Modified;

                // The row is left Deleted for SaveChanges.
                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Deleted;

                if (item != null)
                    context.LivingSituationDomain.Add(Raldalio.Entity.Mapper.MapLivingSituationDomain(item));

                // Audit runs before the commit, and the old data is null when no stored row was
                // found.
                AuditTrail.Audit(context, auditUserId, objectId: item.UserId, auditObject: Raldalio.Shared.Enums.General.AuditObject.MyLife, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb?.Clone(), newData: Raldalio.Entity.Mapper.MapLivingSituationDomain(item));

                context.SaveChanges();
            }
        }
        /// <summary>
        /// Replaces the PhysicalHealthDomain row for item.UserId using the same delete-then-add
        /// sequence.
        /// </summary>
        public void UpdatePhysicalHealthDomain(Raldalio.Entity.Items.PhysicalHealthDomain item, int auditUserId)
        {
            using (Raldalio.Data.RaldalioDevDB context = Raldalio.Data.DbContextFactory.Create())
            {

                var entityDomain = Raldalio.Entity.Mapper.MapPhysicalHealthDomain(item);

                // Looks up by UserId and takes the first match, with MyLife included.
                Raldalio.Entity.Entity.PhysicalHealthDomainEntity ItemFromDb = context.PhysicalHealthDomain
                    .Include(p => p.MyLife)
                    .Where(p => p.UserId == item.UserId)
                    .FirstOrDefault();

                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Modified;

                // The stored row is removed by the save below.
                if (ItemFromDb != null)
                    context.Entry(ItemFromDb).State = System.Data.Entity.EntityState.Deleted;

                if (item != null)
                    context.PhysicalHealthDomain.Add(Raldalio.Entity.Mapper.MapPhysicalHealthDomain(item));

                AuditTrail.Audit(context, auditUserId, objectId: item.UserId, auditObject: Raldalio.Shared.Enums.General.AuditObject.MyLife, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb?.Clone(), newData: Raldalio.Entity.Mapper.MapPhysicalHealthDomain(item));

                // The removal and the insertion go to the database together.
                context.SaveChanges();
            }
        }

        #region Item Details

        /// <summary>
        /// Inserts or updates a DomainSupportNeeds row, using the mapped Id to choose, and returns
        /// the row's Id. Example: an item with Id 0 is added and saved; if the store assigns 42,
        /// the method audits an Insert for 42 and returns 42. An item with Id 42 overwrites row 42,
        /// audits an Update and returns 42. Inside these bodies, item and entity name the parameter
        /// and the local and hide the aliases with the same names.
        /// </summary>
        public int UpdateDomainSupportNeeds(item.DomainSupportNeeds item, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {

                var entity = Mapper.MapDomainSupportNeeds(item);

                // Zero is the value that selects the insert path, and any other Id goes down the
                // update path.
                if (entity.Id == 0)
                {
                    context.DomainSupportNeeds.Add(entity);
					// Saving first means entity.Id holds the store-generated key by the time Audit
					// records it.
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.DomainSupportNeeds, auditType: Raldalio.Shared.Enums.General.AuditType.Insert);
				}
                else
                {
                    // AsNoTracking keeps the snapshot out of the context, so attaching the mapped
                    // entity with the same key next does not clash with a tracked copy. Clone
                    // gives Audit its own object for the old values.
                    var ItemFromDb = context.DomainSupportNeeds.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    // Setting the detached mapped entity to Modified attaches it, and the save
                    // writes every mapped column, so each stored value is replaced by whatever
                    // item carried.
                    context.Entry(entity).State = EntityState.Modified;
					context.SaveChanges();

					// Audit gets the snapshot from before the update and the entity as saved, and
					// it runs after the commit.
					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.DomainSupportNeeds, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb, newData: entity);
				}

                // For inserts this is the new key, which the caller needs in order to refer to the
                // row later.
                return entity.Id;
            }
        }
        /// <summary>
        /// Applies the same insert-or-update on Id to DomainRisk rows and returns the resulting Id.
        /// </summary>
        public int UpdateDomainRisk(item.DomainRisk item, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {

                var entity = Mapper.MapDomainRisk(item);

                // An Id of 0 makes the mapped risk a new row.
                if (entity.Id == 0)
                {
                    context.DomainRisk.Add(entity);
					// The save assigns the key before the Insert audit reads entity.Id.
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.DomainRisk, auditType: Raldalio.Shared.Enums.General.AuditType.Insert);
				}
                else
                {
                    // The untracked snapshot keeps the context free for attaching the mapped
                    // entity with the same key.
                    var ItemFromDb = context.DomainRisk.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    // Every mapped column of the risk overwrites the stored row.
                    context.Entry(entity).State = EntityState.Modified;
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.DomainRisk, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb, newData: entity);
				}
                return entity.Id;
            }
        }
        /// <summary>
        /// Inserts or updates a ChoiceControlDomainItem mapped by Mapper.MapChoiceControl and
        /// returns its Id.
        /// </summary>
        public int UpdateChoiceControlDomainItem(item.ChoiceControlDomainItem item, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {

                var entity = Mapper.MapChoiceControl(item);

                // Zero selects the insert path.
                if (entity.Id == 0)
                {
                    context.ChoiceControlDomainItem.Add(entity);
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.ChoiceControlDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Insert);
				}
                else
                {
                    // Takes the old values without tracking, so the Modified attach below does not
                    // conflict.
                    var ItemFromDb = context.ChoiceControlDomainItem.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    context.Entry(entity).State = EntityState.Modified;
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.ChoiceControlDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb, newData: entity);
				}
                return entity.Id;
            }
        }
        /// <summary>
        /// Inserts or updates a CommunitySocialDomainItem mapped by MapCommunitySocial, with the
        /// same branching on Id and audit order.
        /// </summary>
        public int UpdateCommunitySocialDomainItem(item.CommunitySocialDomainItem item, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {

                var entity = Mapper.MapCommunitySocial(item);

                if (entity.Id == 0)
                {
                    context.CommunitySocialDomainItem.Add(entity);
					// The save comes before the audit so that the generated Id is available.
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.CommunitySocialDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Insert);
				}
                else
                {
                    var ItemFromDb = context.CommunitySocialDomainItem.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    // Overwrites the stored item with all mapped values.
                    context.Entry(entity).State = EntityState.Modified;
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.CommunitySocialDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb, newData: entity);
				}
                return entity.Id;
            }
        }
        /// <summary>
        /// Inserts or updates a CulturalRelationshipsDomainItem through MapCulturalRelationships
        /// and returns its Id.
        /// </summary>
        public int UpdateCulturalRelationshipsDomainItem(item.CulturalRelationshipsDomainItem item, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {

                var entity = Mapper.MapCulturalRelationships(item);

                if (entity.Id == 0)
                {
                    context.CulturalRelationshipsDomainItem.Add(entity);
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.CulturalRelationshipsDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Insert);
				}
                else
                {
                    // The snapshot for the Update audit is read untracked and cloned.
                    var ItemFromDb = context.CulturalRelationshipsDomainItem.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    context.Entry(entity).State = EntityState.Modified;
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.CulturalRelationshipsDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb, newData: entity);
				}
                return entity.Id;
            }
        }
        /// <summary>
        /// Inserts or updates a DailyLivingDomainItem through MapDailyLiving and returns its Id.
        /// </summary>
        public int UpdateDailyLivingDomainItem(item.DailyLivingDomainItem item, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {

                var entity = Mapper.MapDailyLiving(item);

                if (entity.Id == 0)
                {
                    context.DailyLivingDomainItem.Add(entity);
					// After this save, entity.Id is the key the audit and the return value use.
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.DailyLivingDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Insert);
				}
                else
                {
                    var ItemFromDb = context.DailyLivingDomainItem.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    context.Entry(entity).State = EntityState.Modified;
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.DailyLivingDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb, newData: entity);
				}
                return entity.Id;
            }
        }
        /// <summary>
        /// Inserts or updates an EmotionalBehaviourWellbeingDomainItem through
        /// MapEmotionalBehaviour and returns its Id.
        /// </summary>
        public int UpdateEmotionalBehaviourItem(item.EmotionalBehaviourWellbeingDomainItem item, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {

                var entity = Mapper.MapEmotionalBehaviour(item);

                if (entity.Id == 0)
                {
                    context.EmotionalBehaviourWellbeingDomainItem.Add(entity);
                    context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.EmotionalBehaviourWellbeingDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Insert);
				}
                else
                {
                    var ItemFromDb = context.EmotionalBehaviourWellbeingDomainItem.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    // Attaching the mapped entity as Modified rewrites the whole row.
                    context.Entry(entity).State = EntityState.Modified;
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.EmotionalBehaviourWellbeingDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb, newData: entity);
				}
                return entity.Id;
            }
        }
        /// <summary>
        /// Inserts or updates an EmploymentDomainItem through MapEmployment and returns its Id.
        /// </summary>
        public int UpdateEmploymentDomainItem(item.EmploymentDomainItem item, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {

                var entity = Mapper.MapEmployment(item);

                if (entity.Id == 0)
                {
                    context.EmploymentDomainItem.Add(entity);
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.EmploymentDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Insert);
				}
                else
                {
                    // Untracked and cloned, so the old values stay apart from the entity being
                    // saved.
                    var ItemFromDb = context.EmploymentDomainItem.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    context.Entry(entity).State = EntityState.Modified;
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.EmploymentDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb, newData: entity);
				}
                return entity.Id;
            }
        }
        /// <summary>
        /// Inserts or updates a LivingSituationDomainItem through MapLivingSituation and returns
        /// its Id.
        /// </summary>
        public int UpdateLivingSituationDomainItem(item.LivingSituationDomainItem item, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {

                var entity = Mapper.MapLivingSituation(item);

                if (entity.Id == 0)
                {
                    context.LivingSituationDomainItem.Add(entity);
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.LivingSituationDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Insert);
				}
                else
                {
                    var ItemFromDb = context.LivingSituationDomainItem.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    // Every column is taken from the mapped item.
                    context.Entry(entity).State = EntityState.Modified;
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.LivingSituationDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb, newData: entity);
				}
                return entity.Id;
            }
        }
        /// <summary>
        /// Inserts or updates a PhysicalHealthDomainItem through MapPhysicalHealth and returns its
        /// Id.
        /// </summary>
        public int UpdatePhysicalHealthDomainItem(item.PhysicalHealthDomainItem item, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {

                var entity = Mapper.MapPhysicalHealth(item);

                if (entity.Id == 0)
                {
                    context.PhysicalHealthDomainItem.Add(entity);
					context.SaveChanges();

					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.PhysicalHealthDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Insert);
				}
                else
                {
                    var ItemFromDb = context.PhysicalHealthDomainItem.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    context.Entry(entity).State = EntityState.Modified;
					context.SaveChanges();

					// The audit records the old snapshot and the saved entity after the commit.
					AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: Raldalio.Shared.Enums.General.AuditObject.PhysicalHealthDomainItem, auditType: Raldalio.Shared.Enums.General.AuditType.Update, oldData: ItemFromDb, newData: entity);
				}
                return entity.Id;
            }
        }

        #endregion

        /// <summary>
        /// Loads a user's MyLife with all eight domains, each domain's Items, and each item's
        /// SupportNeeds and Risks, then maps the graph to item types. If no row has that UserId,
        /// FirstOrDefault yields null, and null is what Mapper.MapMyLife receives.
        /// </summary>
        public item.MyLife GetMyLifeByUserId(int userId)
        {
            using (var context = DbContextFactory.Create())
            {

                // IncludeOptimized from Z.EntityFramework.Plus loads each included path with its
                // own query instead of one large join. Each domain lists the same four paths, so a
                // new domain needs all four added for its items' SupportNeeds and Risks to come
                // back with the graph.
                item.MyLife ItemList = Mapper.MapMyLife(context.MyLife
                    .IncludeOptimized(p => p.ChoiceControlDomain)
                    .IncludeOptimized(p => p.ChoiceControlDomain.Items)
                    .IncludeOptimized(p => p.ChoiceControlDomain.Items.Select(d => d.SupportNeeds))
                    .IncludeOptimized(p => p.ChoiceControlDomain.Items.Select(d => d.Risks))

                    .IncludeOptimized(p => p.CommunitySocialDomain)
                    .IncludeOptimized(p => p.CommunitySocialDomain.Items)
                    .IncludeOptimized(p => p.CommunitySocialDomain.Items.Select(d => d.SupportNeeds))
                    .IncludeOptimized(p => p.CommunitySocialDomain.Items.Select(d => d.Risks))

                    .IncludeOptimized(p => p.CulturalRelationshipsDomain)
                    .IncludeOptimized(p => p.CulturalRelationshipsDomain.Items)
                    .IncludeOptimized(p => p.CulturalRelationshipsDomain.Items.Select(d => d.SupportNeeds))
                    .IncludeOptimized(p => p.CulturalRelationshipsDomain.Items.Select(d => d.Risks))

                    .IncludeOptimized(p => p.DailyLivingDomain)
                    .IncludeOptimized(p => p.DailyLivingDomain.Items)
                    .IncludeOptimized(p => p.DailyLivingDomain.Items.Select(d => d.SupportNeeds))
                    .IncludeOptimized(p => p.DailyLivingDomain.Items.Select(d => d.Risks))

                    .IncludeOptimized(p => p.EmotionalBehaviourWellbeingDomain)
                    .IncludeOptimized(p => p.EmotionalBehaviourWellbeingDomain.Items)
                    .IncludeOptimized(p => p.EmotionalBehaviourWellbeingDomain.Items.Select(d => d.SupportNeeds))
                    .IncludeOptimized(p => p.EmotionalBehaviourWellbeingDomain.Items.Select(d => d.Risks))

                    .IncludeOptimized(p => p.EmploymentDomain)
                    .IncludeOptimized(p => p.EmploymentDomain.Items)
                    .IncludeOptimized(p => p.EmploymentDomain.Items.Select(d => d.SupportNeeds))
                    .IncludeOptimized(p => p.EmploymentDomain.Items.Select(d => d.Risks))

                    .IncludeOptimized(p => p.LivingSituationDomain)
                    .IncludeOptimized(p => p.LivingSituationDomain.Items)
                    .IncludeOptimized(p => p.LivingSituationDomain.Items.Select(d => d.SupportNeeds))
                    .IncludeOptimized(p => p.LivingSituationDomain.Items.Select(d => d.Risks))

                    .IncludeOptimized(p => p.PhysicalHealthDomain)
                    .IncludeOptimized(p => p.PhysicalHealthDomain.Items)
                    .IncludeOptimized(p => p.PhysicalHealthDomain.Items.Select(d => d.SupportNeeds))
                    .IncludeOptimized(p => p.PhysicalHealthDomain.Items.Select(d => d.Risks))

                    .FirstOrDefault(p => p.UserId == userId));

                // Mapping finished inside the using block, before the context was disposed.
                return ItemList;
            }
        }
        /// <summary>
        /// Returns one ChoiceControlDomain mapped with its Items. The argument is compared with the
        /// domain's UserId column, and only Items is eager-loaded, unlike GetMyLifeByUserId, which
        /// also pulls each item's SupportNeeds and Risks.
        /// </summary>
        public item.ChoiceControlDomain GetChoiceControlDomain(int myLifeId)
        {

            // Declared outside the using block so the mapped result can be returned after the
            // context is disposed.
            item.ChoiceControlDomain ItemList = null;
            using (var context = DbContextFactory.Create())
            {
            

                // Mapping runs while the context is open, and a missing row passes null to the
                // mapper.
                ItemList = Mapper.MapChoiceControlDomain(context.ChoiceControlDomain
                    .Include(p => p.Items)
                    .FirstOrDefault(p => p.UserId == myLifeId));
            }
            return ItemList;
        }
        /// <summary>
        /// Returns the CommunitySocialDomain whose UserId equals the argument, with Items
        /// eager-loaded.
        /// </summary>
        public item.CommunitySocialDomain GetCommunitySocialDomain(int myLifeId)
        {

            item.CommunitySocialDomain ItemList = null;
            using (var context = DbContextFactory.Create())
            {


                // The first matching row, or null, goes straight to MapCommunitySocialDomain.
                ItemList = Mapper.MapCommunitySocialDomain(context.CommunitySocialDomain
                    .Include(p => p.Items)
                    .FirstOrDefault(p => p.UserId == myLifeId));
            }
            return ItemList;
        }
        /// <summary>
        /// Returns the CulturalRelationshipsDomain whose UserId equals the argument, with its
        /// Items.
        /// </summary>
        public item.CulturalRelationshipsDomain GetCulturalRelationshipsDomain(int myLifeId)
        {

            item.CulturalRelationshipsDomain ItemList = null;
            using (var context = DbContextFactory.Create())
            {


                ItemList = Mapper.MapCulturalRelationshipsDomain(context.CulturalRelationshipsDomain
                    .Include(p => p.Items)
                    .FirstOrDefault(p => p.UserId == myLifeId));
            }
            return ItemList;
        }

        /// <summary>
        /// Returns the DailyLivingDomain whose UserId equals the argument, with its Items.
        /// </summary>
        public item.DailyLivingDomain GetDailyLivingDomain(int myLifeId)
        {

            item.DailyLivingDomain ItemList = null;
            using (var context = DbContextFactory.Create())
            {


                ItemList = Mapper.MapDailyLivingDomain(context.DailyLivingDomain
                    .Include(p => p.Items)
                    .FirstOrDefault(p => p.UserId == myLifeId));
            }
            return ItemList;
        }
        /// <summary>
        /// Returns the EmotionalBehaviourWellbeingDomain whose UserId equals the argument, mapped
        /// through MapEmotionalBehaviourDomain.
        /// </summary>
        public item.EmotionalBehaviourWellbeingDomain GetEmotionalBehaviourWellbeingDomain(int myLifeId)
        {

            item.EmotionalBehaviourWellbeingDomain ItemList = null;
            using (var context = DbContextFactory.Create())
            {


                ItemList = Mapper.MapEmotionalBehaviourDomain(context.EmotionalBehaviourWellbeingDomain
                    .Include(p => p.Items)
                    .FirstOrDefault(p => p.UserId == myLifeId));
            }
            return ItemList;
        }
        /// <summary>
        /// Returns the EmploymentDomain whose UserId equals the argument, with its Items.
        /// </summary>
        public item.EmploymentDomain GetEmploymentDomain(int myLifeId)
        {

            item.EmploymentDomain ItemList = null;
            using (var context = DbContextFactory.Create())
            {


                ItemList = Mapper.MapEmploymentDomain(context.EmploymentDomain
                    .Include(p => p.Items)
                    .FirstOrDefault(p => p.UserId == myLifeId));
            }
            return ItemList;
        }
        /// <summary>
        /// Returns the LivingSituationDomain whose UserId equals the argument, with its Items.
        /// </summary>
        public item.LivingSituationDomain GetLivingSituationDomain(int myLifeId)
        {

            item.LivingSituationDomain ItemList = null;
            using (var context = DbContextFactory.Create())
            {


                ItemList = Mapper.MapLivingSituationDomain(context.LivingSituationDomain
                    .Include(p => p.Items)
                    .FirstOrDefault(p => p.UserId == myLifeId));
            }
            return ItemList;
        }
        /// <summary>
        /// Returns the PhysicalHealthDomain whose UserId equals the argument, with its Items
        /// eager-loaded and mapped before disposal.
        /// </summary>
        public item.PhysicalHealthDomain GetPhysicalHealthDomain(int myLifeId)
        {

            item.PhysicalHealthDomain ItemList = null;
            using (var context = DbContextFactory.Create())
            {


                ItemList = Mapper.MapPhysicalHealthDomain(context.PhysicalHealthDomain
                    .Include(p => p.Items)
                    .FirstOrDefault(p => p.UserId == myLifeId));
            }
            return ItemList;
        }
    }
}
