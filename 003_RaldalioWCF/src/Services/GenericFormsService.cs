/*
 * Saves a form and its attached documents within one database transaction, and stores, places and
 * deletes the files behind those documents on disk. UpdateFormWithDocumentsAsync opens a context
 * and transaction and runs caller-supplied delegates in a fixed order: save the form to get its
 * ID, add each new upload linked to that ID, then delete each removed document. It commits once
 * all of them finish and rolls back if any throws. Exceptions raised inside that sequence come
 * back as a message in the result, together with a text trace, instead of propagating. The
 * protected helpers that add, delete and write documents and build folder paths are building
 * blocks for those delegates; the storage root depends on the environment that DbContextFactory
 * reports.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Shared.Enums.General;

namespace Raldalio.WCF.Services
{
    public abstract class GenericFormsService<TDto, TEntity>
        where TDto : Entity.Items.Forms
        where TEntity : Entity.Entity.FormsEntity
    {
        /// <summary>
        /// Every delegate receives the same context, so its database work joins this method's
        /// transaction. setFormId lets the caller attach the saved form's ID to each new document
        /// entity, because the property that holds it is left to the caller.
        /// </summary>
        protected async Task<Entity.Items.FormUpdateResult> UpdateFormWithDocumentsAsync<TDocument, TDocumentEntity>(
            TDto form,
            List<Entity.Items.UploadDocument> newDocuments,
            List<TDocument> deletedDocuments,
            int auditUserId,
            Func<TDto, Data.RaldalioDevDB, Task<int>> updateFormFunc,
            Func<TDocumentEntity, byte[], Data.RaldalioDevDB, Task> addDocumentFunc,
            Func<TDocument, Data.RaldalioDevDB, Task> deleteDocumentFunc,
            Action<TDocumentEntity, int> setFormId)
            where TDocument : Entity.Items.Document
            where TDocumentEntity : Entity.Entity.DocumentEntity, new()
        {
            // The trace is returned in DebugInfo whether the update succeeds or fails.
            var log = new StringBuilder();
            var result = new Entity.Items.FormUpdateResult();
            log.AppendLine("=== UpdateFormWithDocumentsAsync ===");

            using (var context = Data.DbContextFactory.Create())
            using (var transaction = context.Database.BeginTransaction())
            {
                try
                {
                    log.AppendLine("Calling updateFormFunc...");
                    // The form is saved first because each new document entity needs the resulting
                    // form ID.
                    int formId = await updateFormFunc(form, context);
                    result.SavedFormId = formId;
                    log.AppendLine($"Form saved with ID: {formId}");

                    // A null list is counted as zero and iterated as an empty one.
                    log.AppendLine($"Processing {newDocuments?.Count ?? 0} document(s)...");
                    foreach (var upload in newDocuments ?? new List<Entity.Items.UploadDocument>())
                    {
                        // Uploads with no bytes are skipped entirely, so no entity is created and
                        // nothing is written.
                        if (upload == null || upload.FileData == null || upload.FileData.Length == 0)
                        {
                            log.AppendLine($"[SKIP] {upload?.FileName ?? "Unnamed"} - file data is null or empty");
                            continue;
                        }

                        // Only uploads with Id zero or below get past this check, so the Id copied
                        // into the new entity is never positive.
                        if (upload.Id > 0)
                        {
                            log.AppendLine($"[SKIP] {upload.FileName} already has ID {upload.Id} — skipping.");
                            continue;
                        }

                        var documentEntity = new TDocumentEntity
                        {
                            Id = upload.Id,
                            FileName = upload.FileName,
                            FileType = FileType.File,
                            Date = DateTime.Now,
                            FileCategory = upload.Category
                        };
                        setFormId(documentEntity, formId);

                        log.AppendLine($"[ADD] Adding {upload.FileName}, size: {upload.FileData.Length} bytes...");
                        await addDocumentFunc(documentEntity, upload.FileData, context);
                        log.AppendLine($"[DONE] Document added: {upload.FileName}");
                    }

                    log.AppendLine($"Processing {deletedDocuments?.Count ?? 0} deleted document(s)...");
                    foreach (var doc in deletedDocuments ?? new List<TDocument>())
                    {
                        log.AppendLine($"[DELETE] {doc.FileName}");
                        await deleteDocumentFunc(doc, context);
                    }

                    // Commit runs only after the form, every addition and every deletion have
                    // completed.
                    transaction.Commit();
                    result.Success = true;
                    log.AppendLine("Transaction committed successfully.");
                }
                catch (Exception ex)
                {
                    // SavedFormId is cleared so callers never see the ID of a rolled-back save.
                    // Success is not set on this path.
                    transaction.Rollback();
                    result.SavedFormId = null;
                    result.Message = ex.Message;
                    log.AppendLine($"[ERROR] Exception: {ex.Message}");
                    log.AppendLine(ex.StackTrace);
                }

                result.DebugInfo = log.ToString();
                return result;
            }
        }

        /// <summary>
        /// Tries suffixes built from the original base name until no file exists at that path. For
        /// example, if C:\docs\a.txt exists the method tries C:\docs\a(1).txt, then a(2).txt, and
        /// so on, never a(1)(2).txt.
        /// </summary>
        protected string GetUniqueFilePath(string filePath)
        {
            string directory = Path.GetDirectoryName(filePath);
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            string extension = Path.GetExtension(filePath);
            int counter = 1;

            while (File.Exists(filePath))
            {
                filePath = Path.Combine(directory, $"{fileName}({counter++}){extension}");
            }

            return filePath;
        }

        /// <summary>
        /// A new document (Id 0) gets a free file name in its category folder, and
        /// document.FileName and FilePath are rewritten to match. Any other Id reuses the stored
        /// path and overwrites that file. The method returns a text trace of its steps.
        /// </summary>
        protected async Task<string> AddDocumentAsync(Entity.Items.Document document, byte[] fileData, string userName, int auditUserId, Data.RaldalioDevDB context)
        {
            var log = new StringBuilder();
            try
            {
                log.AppendLine("=== AddDocumentAsync ===");

                // Files are grouped in a category folder under a per-user folder.
                string subDir = document.FileCategory.ToString();
                // A blank or whitespace user name falls back to the Unassigned folder.
                string cleanUserName = string.IsNullOrWhiteSpace(userName) ? "Unassigned" : SanitizeForPath(userName);
                string directory = ConstructFileDirectory(subDir, cleanUserName);
                Directory.CreateDirectory(directory);
                log.AppendLine($"Directory path: {directory}");

                string uniqueFilePath;

                if (document.Id == 0)
                {
                    // Generate a new unique file path for new documents
                    string originalFilePath = Path.Combine(directory, Path.GetFileName(document.FileName));
                    // Path.GetFileName keeps only the last segment of the supplied name, so the
                    // file always lands inside directory.
                    uniqueFilePath = GetUniqueFilePath(originalFilePath);

                    // Update document object to reflect the new saved file
                    document.FileName = Path.GetFileName(uniqueFilePath);
                    // FilePath is stored with a trailing separator. Path.Combine in the else
                    // branch and in DeleteDocumentAsync accepts it with or without one.
                    document.FilePath = Path.GetDirectoryName(uniqueFilePath) + Path.DirectorySeparatorChar;
                    log.AppendLine($"Generated unique file path: {uniqueFilePath}");
                }
                else
                {
                    // Use existing file path (e.g., for updates)
                    uniqueFilePath = Path.Combine(document.FilePath, document.FileName);
                    log.AppendLine($"Using existing file path: {uniqueFilePath}");
                }


                // The directory has already been created and the document renamed by this point,
                // even when no bytes arrive.
                if (fileData == null || fileData.Length == 0)
                {
                    log.AppendLine("File data is null or empty. Skipping.");
                    return log.ToString();
                }

                await WriteFileAsync(uniqueFilePath, fileData);
                log.AppendLine("File write successful.");

                // Map to entity and save
                var entity = Entity.Mapper.MapToEntity(document);
                // When mapping yields null the method returns without a database row, and the file
                // just written stays on disk.
                if (entity == null)
                {
                    log.AppendLine("Mapping failed. Entity is null.");
                    return log.ToString();
                }

                context.Documents.Add(entity);
                // Saving here assigns entity.Id, which the audit entry below needs.
                await context.SaveChangesAsync();

                log.AppendLine($"Document saved to DB. ID: {entity.Id}");

                // Audit
                await AuditTrail.AuditAsync(context, auditUserId, null, null, entity.Id, AuditObject.Document, AuditType.InsertOrUpdate);
                log.AppendLine("Audit trail recorded.");
            }
            catch (Exception ex)
            {
                log.AppendLine("Exception: " + ex.Message);
                log.AppendLine(ex.StackTrace);
                // The exception is rethrown with its stack intact, and the trace built so far is
                // not returned.
                throw;
            }

            return log.ToString();
        }

        private string SanitizeForPath(string name)
        {
            // Each character that is invalid in a file name becomes an underscore, so "a/b "
            // becomes "a_b" after the trim.
            foreach (var c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return name.Trim();
        }


        protected async Task DeleteDocumentAsync(Entity.Items.Document document, Data.RaldalioDevDB context)
        {
            // Looks up the row by Id. If no row matches, neither the file nor the database is
            // touched.
            var documentEntity = await context.Set<Entity.Entity.DocumentEntity>()
                .FirstOrDefaultAsync(p => p.Id == document.Id);
            if (documentEntity != null)
            {
                string filePath = Path.Combine(documentEntity.FilePath, documentEntity.FileName);
                // The file is removed before the row, and a missing file does not stop the row
                // deletion.
                DeleteFileIfExists(filePath);
                context.Set<Entity.Entity.DocumentEntity>().Remove(documentEntity);
                await context.SaveChangesAsync();
            }
        }

        protected async Task WriteFileAsync(string filePath, byte[] data)
        {
            // FileMode.Create truncates an existing file, so overwriting a document replaces its
            // whole content.
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                await fs.WriteAsync(data, 0, data.Length);
            }
        }

        protected void DeleteFileIfExists(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        protected string ConstructFileDirectory(string subDirectory, string userFolder)
        {
            // Formal, Beta and every other environment each map to a different root folder, which
            // is followed by the user folder and then the category folder.
            DevelopmentEnvironment environment = Data.DbContextFactory.GetEnvironment();

            return environment switch
            {
                DevelopmentEnvironment.Formal => Path.Combine(@"E:\Development", userFolder, subDirectory),
                DevelopmentEnvironment.Beta => Path.Combine(@"D:\Raldalio Documents", userFolder, subDirectory),
                _ => Path.Combine(@"E:\", userFolder, subDirectory)
            };
        }
    }
}
