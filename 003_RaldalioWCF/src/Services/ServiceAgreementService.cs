/*
 * Provides a per-call WCF service that creates, reads, updates and deletes service agreement title
 * and body templates, service agreements, their signees and signature files. Each method opens and
 * disposes its own context from DbContextFactory, and Map* extension methods convert between
 * contract objects and entities in both directions. Most writes follow one pattern: Id 0 means
 * insert; otherwise the stored row is snapshotted untracked, the mapped entity is attached as
 * Modified and saved, and an audit record gets the before and after values. UpdateServiceAgreement
 * then calls UpdateServiceAgreementBodies to reconcile body rows in a second context.
 * UpdateServiceAgreementSignee can call AddSigneeDocument, which writes signature bytes to disk,
 * and DownloadSignature later reads them back by signee id.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.ServiceAgreement;
using Raldalio.Shared.Enums.General;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using Raldalio.WCF.Extensions;
using MySql.Data.MySqlClient;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// PerCall gives every request a fresh instance, so no field state survives between calls, and
    /// IncludeExceptionDetailInFaults returns server exception details to the client inside faults.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ServiceAgreementService : IServiceAgreementContract
    {
        public void DeleteBodyTemplate(int id, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {
                // SingleOrDefault returns null when no row has this id and throws if more than one
                // does.
                var entity = context.ServiceAgreementBodyTemplates.SingleOrDefault(p => p.Id == id);
                context.ServiceAgreementBodyTemplates.Remove(entity);
                context.SaveChanges();
            }
        }

        public void DeleteTitleTemplate(int id, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {
                var entity = context.ServiceAgreementTitleTemplates.SingleOrDefault(p => p.Id == id);
                context.ServiceAgreementTitleTemplates.Remove(entity);
                context.SaveChanges();
            }
        }

        public ServiceAgreementBodyTemplate GetBodyTemplate(int id)
        {
            using (var context = DbContextFactory.Create())
            {
                // Only the template row itself is queried here, with no Include, before it is
                // mapped back to the contract type.
                var entities = context.ServiceAgreementBodyTemplates.SingleOrDefault(p => p.Id == id);
                return entities.MapServiceAgreementBody();
            }
        }

        public int UpdateTitleTemplate(ServiceAgreementTitleTemplate title, int auditUserId)
        {
            var entity = title.MapServiceAgreementTitle();

            using (var context = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    // A new title is placed after all existing ones: with 3 templates stored, it
                    // gets Order 4.
                    entity.Order = context.ServiceAgreementTitleTemplates.Count() + 1;
                    context.ServiceAgreementTitleTemplates.Add(entity);
                    // Saving before the audit call makes entity.Id hold the database-generated key
                    // that the audit record refers to.
                    context.SaveChanges();

                    AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.ServiceAgreementBodyTitleTemplate, AuditType.Create);
                }
                else
                {
                    // The stored row is read untracked and cloned so the audit gets pre-update
                    // values; because it is not tracked, attaching the client's entity with the
                    // same key on the next line does not clash.
                    var oldEntity = context.ServiceAgreementTitleTemplates.AsNoTracking().SingleOrDefault(p => p.Id == title.Id).Clone();
                    // Marking the detached entity Modified attaches it and flags every scalar
                    // property, so SaveChanges writes all columns from the client's values.
                    context.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();

                    AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.ServiceAgreementBodyTitleTemplate, AuditType.Update,oldEntity,entity);
                }
            }

            return entity.Id;
        }

        public int UpdateBodyTemplate(ServiceAgreementBodyTemplate body, int auditUserId)
        {
            // Same insert-or-update flow as UpdateTitleTemplate, except that a new body is not
            // given an Order value.
            var entity = body.MapServiceAgreementBody();

            using (var context = DbContextFactory.Create())
            {
               
                if (entity.Id == 0)
                {
                    context.ServiceAgreementBodyTemplates.Add(entity);
                    context.SaveChanges();

                    AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.ServiceAgreementBodyTemplate, AuditType.Create);
                }
                else
                {
                    var oldEntity = context.ServiceAgreementBodyTemplates.AsNoTracking().SingleOrDefault(p => p.Id == body.Id).Clone();
                    context.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.ServiceAgreementBodyTemplate, AuditType.Update, oldEntity, entity);
                }
            }

            return entity.Id;
        }

        public List<ServiceAgreementTitleTemplate> GetTitleTemplates()
        {
            var titles = new List<ServiceAgreementTitleTemplate>();

            using (var context = DbContextFactory.Create())
            {
                // Include loads Body and ServiceType, and ToList runs the query before the select,
                // so the mapping runs in memory on fully loaded entities while the context is
                // still open.
                titles = (from p in context.ServiceAgreementTitleTemplates.Include(p => p.Body).Include(p => p.ServiceType).ToList()
                    select p.MapServiceAgreementTitle()).ToList();
            }

            return titles;
        }

        public List<ServiceAgreementBodyTemplate> GetBodyTemplates()
        {
            var body = new List<ServiceAgreementBodyTemplate>();

            using (var context = DbContextFactory.Create())
            {
                // Titles are eager-loaded so the mapper has them after the context is disposed.
                body = (from p in context.ServiceAgreementBodyTemplates.Include(p => p.Title).ToList()
                    select p.MapServiceAgreementBody()).ToList();
            }

            return body;
        }

        public List<ServiceAgreement> GetCompletedServiceAgreements(int userId)
        {
            var agreements = new List<ServiceAgreement>();

            using (var context = DbContextFactory.Create())
            {
                // Filters only on UserId, so agreements of every status for this user are
                // returned; this is the only list query that also loads ServiceLine.Funding.
                agreements = (from p in context.ServiceAgreements
                    .Include(p => p.Author)
                    .Include(p => p.User)
                    .Include(p => p.User.Address)
                    .Include(p => p.User.Parent)
                    .Include(p => p.Body)
                    .Include(p => p.Signees)
                    .Include(p => p.ServiceLine)
                    .Include(p => p.ServiceLine.ServiceType)
                    .Include(p => p.ServiceLine.Funding)
                    .Include(p => p.ServiceLine.NASC)
                    .Where(p => p.UserId == userId).ToList()
                              select p.MapServiceAgreement()).ToList();
            }

            return agreements;
        }

        public List<ServiceAgreement> GetSignedServiceAgreements()
        {
            var agreements = new List<ServiceAgreement>();

            using (var context = DbContextFactory.Create())
            {
                // Returns agreements that are Complete but whose Submitted flag is still false.
                agreements = (from p in context.ServiceAgreements
                    .Include(p => p.Author)
                    .Include(p => p.User)
                    .Include(p => p.User.Address)
                    .Include(p => p.User.Parent)
                    .Include(p => p.Body)
                    .Include(p => p.Signees)
                    .Include(p => p.ServiceLine)
                    .Include(p => p.ServiceLine.ServiceType)
                    .Include(p => p.ServiceLine.NASC)
                    .Where(p => p.Status == ServiceAgreementStatus.Complete && p.Submitted == false).ToList()
                              select p.MapServiceAgreement()).ToList();
            }

            return agreements;
        }

        public List<ServiceAgreement> GetSubmittiedServiceAgreements()
        {
            var agreements = new List<ServiceAgreement>();

            using (var context = DbContextFactory.Create())
            {
                // Returns agreements that are Complete and already Submitted, the counterpart of
                // GetSignedServiceAgreements.
                agreements = (from p in context.ServiceAgreements
                    .Include(p => p.Author)
                    .Include(p => p.User)
                    .Include(p => p.User.Address)
                    .Include(p => p.User.Parent)
                    .Include(p => p.Body)
                    .Include(p => p.Signees)
                    .Include(p => p.ServiceLine)
                    .Include(p => p.ServiceLine.ServiceType)
                    .Include(p => p.ServiceLine.NASC)
                    .Where(p => p.Status == ServiceAgreementStatus.Complete && p.Submitted == true).ToList()
                              select p.MapServiceAgreement()).ToList();
            }

            return agreements;
        }

        public List<ServiceAgreement> GetServiceAgreements()
        {
            var agreements = new List<ServiceAgreement>();

            using (var context = DbContextFactory.Create())
            {
                // Returns every agreement with no filter, loading the same graph as the filtered
                // queries minus User.Parent.
                agreements = (from p in context.ServiceAgreements
                    .Include(p => p.Author)
                    .Include(p => p.User)
                    .Include(p => p.User.Address)
                    .Include(p => p.Body)
                    .Include(p => p.Signees)
                    .Include(p => p.ServiceLine)
                    .Include(p => p.ServiceLine.ServiceType)
                    .Include(p => p.ServiceLine.NASC).ToList()
                              select p.MapServiceAgreement()).ToList();
            }

            return agreements;
        }

        public int UpdateServiceAgreement(ServiceAgreement serviceAgreement, int auditUserId)
        {
            var entity = serviceAgreement.MapServiceAgreement();

            using (var context = DbContextFactory.Create())
            {

                if (entity.Id == 0)
                {
                    // Insert path: after SaveChanges the generated key is available on entity.
                    context.ServiceAgreements.Add(entity);
                    context.SaveChanges();

                    // The new Id is copied back onto the contract object and each of its bodies,
                    // because UpdateServiceAgreementBodies works from the contract object and
                    // matches rows by these ids.
                    serviceAgreement.Id = entity.Id;
                    serviceAgreement.Body.ForEach(p => p.ServiceAgreementId = entity.Id);

                    AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.ServiceAgreement, AuditType.Create);
                }
                else
                {
                    // On a submitted agreement, its service line gets the new LastPlanSubmitted,
                    // and so do the same user's other lines with the same invoicing type whose
                    // value is still DateTime.MinValue, meaning never set. Example: this line A,
                    // line B of that type at MinValue and line C of that type with a date: A and B
                    // get the new date, C keeps its own.
                    if (entity.Submitted)
                    {
                        var line = context.ServiceLines.Include(p => p.ServiceType).SingleOrDefault(p => p.Id == entity.ServiceLineId);
                        line.LastPlanSubmitted = serviceAgreement.ServiceLine.LastPlanSubmitted;
                        foreach (var p in context.ServiceLines.Include(p => p.ServiceType).Where(p => p.ServiceType.InvoicingType == line.ServiceType.InvoicingType && p.UserId == line.UserId && p.Id != line.Id).ToList())
                        {
                            if (p.LastPlanSubmitted == DateTime.MinValue)
                            {
                                p.LastPlanSubmitted = serviceAgreement.ServiceLine.LastPlanSubmitted;
                            }
                        }
                        
                    }
                    // These line changes are tracked by this context, so they are written by the
                    // same SaveChanges that updates the agreement.
                    var oldEntity = context.ServiceAgreements.AsNoTracking().SingleOrDefault(p => p.Id == serviceAgreement.Id).Clone();
                    context.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.ServiceAgreement, AuditType.Update, oldEntity, entity);
                }
                // Runs on both insert and update, after the agreement row is saved, so the bodies
                // can reference a valid agreement id.
                UpdateServiceAgreementBodies(serviceAgreement);
            }

            return entity.Id;
        }

        public int UpdateServiceAgreementSignee(ServiceAgreementSignee signee, int auditUserId)
        {
            var entity = signee.MapServiceAgreementSignee();
            
            using (var context = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    // A new signee is stamped with the server's current time, and the logged-in
                    // user's full name is appended to Relationship on a new line.
                    var user = context.Users.SingleOrDefault(p => p.Id == auditUserId);
                    entity.DateTime = DateTime.Now;
                    entity.Relationship = entity.Relationship + Environment.NewLine + "Logged in under user: " + user.FullName;
                    context.ServiceAgreementSignees.Add(entity);
                    context.SaveChanges();
                    // The stamped Relationship and new Id are copied back so the caller's object
                    // matches the stored row.
                    signee.Relationship = entity.Relationship;
                    signee.Id = entity.Id;

                    AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.ServiceAgreement, AuditType.Create);


                    // When a signature comes with a new signee, it is linked to the just-created
                    // signee id, written to disk by AddSigneeDocument, attached to the entity and
                    // saved in a second round trip, audited as a signee update.
                    if (signee.Signature != null)
                    {
                        signee.Signature.SigneeId = entity.Id;

                        entity.Signature = AddSigneeDocument(signee.Signature, signee.ServiceAgreement.User, signee.Signature.DocumentBytes, auditUserId);

                        var oldEntity = context.ServiceAgreementSignees.AsNoTracking().SingleOrDefault(p => p.Id == signee.Id).Clone();
                        context.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                        context.SaveChanges();
                        AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Signee, AuditType.Update, oldEntity, entity);
                    }
                }
                else
                {
                    var oldEntity = context.ServiceAgreementSignees.AsNoTracking().SingleOrDefault(p => p.Id == signee.Id).Clone();
                    context.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Signee, AuditType.Update, oldEntity, entity);
                }
            }

            return entity.Id;
        }

        public byte[] DownloadSignature(int documentId)
        {
            using (var context = DbContextFactory.Create())
            {
                // The lookup is by SigneeId, so the argument is the signee's id; with no matching
                // row the method returns null.
                var document = context.Signatures.SingleOrDefault(p => p.SigneeId == documentId);

                if (document != null)
                {
                    // FilePath is stored with a trailing separator by AddSigneeDocument, so plain
                    // concatenation forms the full path.
                    var filePath = document.FilePath + document.FileName;

                    var file = new FileInfo(filePath);

                    // A row whose file is gone from disk raises FileNotFoundException instead of
                    // returning null.
                    if (!file.Exists)
                    {
                        throw new FileNotFoundException("File not found", filePath);
                    }

                    return File.ReadAllBytes(filePath);
                }

                return null;
            }
        }

        public SigneeDocumentEntity AddSigneeDocument(SigneeDocument document, User user, byte[] fileData, int auditUserId)
        {
            var rootPath = "E:\\";
            var savePath = rootPath;

            if (user != null)
            {
                // Characters not allowed in file names split the user's full name and are replaced
                // by underscores: "a:b" becomes the folder "a_b". Without a user, files go to a
                // General folder under the root.
                var folderName = string.Join("_", (user.FullName ?? string.Empty).Split(Path.GetInvalidFileNameChars()));
                savePath += $"{folderName}\\Signee Documents\\";
            }
            else
            {
                savePath += "General\\";
            }

            // Only the last path segment of the client-supplied name is kept, so "..\\x\\sig.png"
            // becomes "sig.png".
            document.FileName = Path.GetFileName(document.FileName);

            // After full-path resolution, the folder must stay under the root and the file inside
            // the folder; otherwise the method throws before anything is written.
            if (!IsInsideFolder(savePath, rootPath) || !IsInsideFolder(savePath + document.FileName, savePath))
            {
                throw new ArgumentException("Invalid signature file name.");
            }
            
            // savePath ends in a separator, so Directory is that folder itself; Create makes any
            // missing levels and does nothing if they exist.
            var fileInfo = new FileInfo(savePath);

            fileInfo.Directory.Create();

            var ext = Path.GetExtension(document.FileName);
            var pureFileName = Path.GetFileNameWithoutExtension(document.FileName);
            var counter = 1;

            // Name clashes are resolved by adding a counter to the original base name: with
            // sig.png taken, sig1.png is tried, then sig2.png, until a free name is found.
            while (File.Exists(savePath + document.FileName))
            {
                document.FileName = pureFileName + counter + ext;
                ++counter;
            }

            document.FilePath = savePath;

            File.WriteAllBytes(savePath + document.FileName, fileData);

            document.FilePath = savePath;
            // The mapped entity carries the final, possibly renamed, file name and the folder path
            // that DownloadSignature later concatenates.
            var documentEntity = document.MapDocument();
            documentEntity.FilePath = savePath;

            using (var context = DbContextFactory.Create())
            {
                // A Signatures row is added here only when the mapped SigneeId is 0; otherwise the
                // entity is only returned, and UpdateServiceAgreementSignee stores it by assigning
                // it to the signee's Signature.
                if (documentEntity.SigneeId == 0)
                {
                    context.Signatures.Add(documentEntity);
                    context.SaveChanges();

                    AuditTrail.Audit(context, auditUserId, null, null, documentEntity.SigneeId, AuditObject.ServiceAgreementSigneeSignature, AuditType.Create);
                }
            }

            return documentEntity;
        }

        private static bool IsInsideFolder(string path, string folder)
        {
            // The folder gets a trailing separator so that a sibling such as C:\docs2\x does not
            // count as inside C:\docs; the prefix test ignores case.
            var fullFolder = Path.GetFullPath(folder);
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) && !fullFolder.EndsWith("\\"))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }

            return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        private void UpdateServiceAgreementBodies(ServiceAgreement agreement)
        {
            using (var context = DbContextFactory.Create())
            {
                // The current bodies are loaded untracked, so marking removed ones Deleted and
                // calling Find for modified ones below does not clash with copies already in the
                // context.
                var existing = context.ServiceAgreements.AsNoTracking().Where(s => s.Id == agreement.Id).Include(s => s.Body).FirstOrDefault();

                var ExistingProviders = existing.Body.ToList();
                var updatedProviders = agreement.Body.ToList().Select(p => p.MapServiceAgreementBody()).ToList();
                // Rows are compared by Id. Example: stored ids {1, 2} and incoming ids {2, 0} give
                // inserted {0}, removed {1} and modified {2}.
                var insertedProviders = updatedProviders.Except(ExistingProviders, nok => nok.Id);
                var removedProviders = ExistingProviders.Except(updatedProviders, nok => nok.Id);
                var modifiedProviders = updatedProviders.Except(insertedProviders, nok => nok.Id);
                
                // Setting state on these detached entities attaches them, so they become INSERT
                // and DELETE statements at the next save.
                insertedProviders.ToList().ForEach(nok => context.Entry(nok).State = System.Data.Entity.EntityState.Added);
                removedProviders.ToList().ForEach(nok => context.Entry(nok).State = System.Data.Entity.EntityState.Deleted);

                foreach (var provider in modifiedProviders)
                {
                    // Find loads a tracked copy of each modified body, and SetValues copies the
                    // incoming scalar values onto it, so only columns that differ are updated; ids
                    // no longer in the database are skipped.
                    var entity =
                        context.ServiceAgreementBody.Find(provider.Id);

                    if (entity != null)
                        context.Entry(entity).CurrentValues.SetValues(provider);
                }

                // One SaveChanges applies the inserts, deletes and updates together.
                context.SaveChanges();
            }
        }
        
    }
}
