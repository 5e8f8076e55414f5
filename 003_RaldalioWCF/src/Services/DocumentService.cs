/*
 * Stores uploaded documents as files on disk, records each one as a row in the Documents table,
 * and serves them back for listing, download and deletion. Each stored location is split into a
 * FilePath folder that ends in a separator and a FileName. Reads and deletes rebuild the full path
 * by joining the two strings directly. Uploads build the folder, settle the file name, write the
 * bytes, then map the domain object to an entity, save it and audit it with the Id the save
 * produced. Each method opens and disposes its own context, so calls share only the disk and the
 * database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.General;
using Raldalio.WCF.Contracts;
using System.Data.Entity;

namespace Raldalio.WCF.Services
{
  /// <summary>
  /// WCF creates a new instance for every call, so nothing is kept between calls. Exception details
  /// are included in the faults sent back to callers.
  /// </summary>
  [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]
  [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
  public class DocumentService : IDocumentContract
  {
    public async Task<List<ServiceClaimDocument>> GetServiceClaimDocumentsAsync(int claimId)
    {
      List<ServiceClaimDocument> documents = new List<ServiceClaimDocument>();
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        // The ServiceClaimId filter runs in the database. ToListAsync loads the matching rows
        // first, so Mapper.MapDocument runs in memory on the loaded entities and is not part of
        // the query.
        documents = (await context.Documents.OfType<ServiceClaimDocumentEntity>().
          Where(p => p.ServiceClaimId == claimId).ToListAsync()).
          Select(p =>
          {
            return Mapper.MapDocument(p);
          }).ToList();
      }

      return documents;
    }

    /// <summary>
    /// Builds root\subDirectory\fileName, where the root depends on the environment
    /// DbContextFactory reports: one root for Local, one for Test, and E:\ for any other value. A
    /// null fileName counts as empty, so ConstructFilePath(string.Empty, null) returns only the
    /// root. For Local that is E:\Development, which IsInStorageFolder and
    /// AddServiceClaimDocumentAsync use as the storage boundary.
    /// </summary>
    private string ConstructFilePath(string subDirectory, string fileName)
    {
      string filePath;
      switch (DbContextFactory.GetEnvironment())
      {
        case DevelopmentEnvironment.Local:
          filePath = Path.Combine("E:\\Development", subDirectory);
          break;
        case DevelopmentEnvironment.Test:
          filePath = Path.Combine("C:\\OfflineFiles", subDirectory);
          break;
        default:
          filePath = Path.Combine("E:\\", subDirectory);
          break;
      }
      return Path.Combine(filePath, fileName ?? string.Empty);
    }

    /// <summary>
    /// FileMode.Create replaces any existing file at fullPath. FileShare.None shuts out other
    /// openers until the stream is disposed, and the final true asks for asynchronous I/O so
    /// WriteAsync does not block a thread.
    /// </summary>
    private async Task WriteFileAsync(string fullPath, byte[] fileData)
    {
      // Write file to disk
      using (var fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
      {
        await fileStream.WriteAsync(fileData, 0, fileData.Length);
      }
    }

    /// <summary>
    /// A missing file is skipped without error, so a row whose file is already gone can still be
    /// deleted.
    /// </summary>
    private void DeleteFileIfExists(string filePath)
    {
      if (File.Exists(filePath))
      {
        File.Delete(filePath);
      }
    }

    /// <summary>
    /// Compares fully resolved paths, so segments such as ".." are collapsed before the prefix
    /// test. For example, path E:\General\..\x.pdf resolves to E:\x.pdf and is not inside the
    /// folder E:\General.
    /// </summary>
    private static bool IsWithinFolder(string path, string folder)
    {
      string fullFolder = Path.GetFullPath(folder);
      // The trailing separator stops a sibling folder with a longer name from matching. Without
      // it, E:\Development\a.pdf would count as inside folder E:\Dev; with it, the prefix is
      // E:\Dev\ and the test fails.
      if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) && !fullFolder.EndsWith("\\"))
      {
        fullFolder += Path.DirectorySeparatorChar;
      }
      // The comparison ignores case, because Windows paths that differ only in case name the same
      // file.
      return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Throws ArgumentException when folder joined with relativePath resolves outside folder. With
    /// folder E:\General\, "a.pdf" passes, but "..\a.pdf" resolves to E:\a.pdf and throws. A rooted
    /// relativePath such as C:\a.pdf also throws, because Path.Combine returns a rooted second
    /// argument unchanged.
    /// </summary>
    private static void EnsureWithinFolder(string folder, string relativePath)
    {
      if (!IsWithinFolder(Path.Combine(folder, relativePath), folder))
      {
        throw new ArgumentException("The path must stay inside its folder.", nameof(relativePath));
      }
    }

    /// <summary>
    /// Accepts a path under E:\ or under the environment root from ConstructFilePath. A
    /// Test-environment file can therefore be read from its own root as well as from E:\.
    /// </summary>
    private bool IsInStorageFolder(string path)
    {
      return IsWithinFolder(path, "E:\\") || IsWithinFolder(path, ConstructFilePath(string.Empty, null));
    }

    /// <summary>
    /// Looks the row up by Id across every document kind, deletes its file, then removes the row
    /// and saves. If deleting the file throws, the row is left in place.
    /// </summary>
    public void DeleteDocument<TDomain>(TDomain document) where TDomain : Document
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        // OfType<DocumentEntity> on a set of DocumentEntity keeps every subtype, so the Id may
        // belong to any kind of document.
        DocumentEntity documentEntity = context.Set<DocumentEntity>().OfType<DocumentEntity>()
          .FirstOrDefault(p => p.Id == document.Id);

        if (documentEntity != null)
        {
          // FilePath is stored with a trailing separator, so plain concatenation gives the full
          // path, for example E:\General\ + a.pdf.
          string fullPath = documentEntity.FilePath + documentEntity.FileName;
          DeleteFileIfExists(fullPath);

          context.Set<DocumentEntity>().Remove(documentEntity);
          context.SaveChanges();
        }
      }
    }

    /// <summary>
    /// Same steps as DeleteDocument, with the lookup and the save awaited. An Id with no row does
    /// nothing.
    /// </summary>
    public async Task DeleteDocumentAsync<TDomain>(TDomain document) where TDomain : Document
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        DocumentEntity documentEntity = await context.Set<DocumentEntity>().OfType<DocumentEntity>()
          .FirstOrDefaultAsync(p => p.Id == document.Id);

        if (documentEntity != null)
        {
          string fullPath = documentEntity.FilePath + documentEntity.FileName;
          DeleteFileIfExists(fullPath);

          context.Set<DocumentEntity>().Remove(documentEntity);
          await context.SaveChangesAsync();
        }
      }
    }

    /// <summary>
    /// Deletes each listed document's file as its row is found. All row removals are committed
    /// together by the single save after the loop, so if that save fails no rows are removed, even
    /// though the files are already deleted.
    /// </summary>
    public async Task DeleteDocumentsAsync(List<Document> documents)
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        foreach (var document in documents)
        {
          // An Id with no matching row is skipped without error.
          DocumentEntity documentEntity = await context.Documents.FirstOrDefaultAsync(p => p.Id == document.Id);
          if (documentEntity != null)
          {
            string fullPath = documentEntity.FilePath + documentEntity.FileName;
            DeleteFileIfExists(fullPath);

            context.Documents.Remove(documentEntity);
          }
        }

        await context.SaveChangesAsync();
      }
    }

    /// <summary>
    /// SingleAsync throws when no row has documentId. A row whose file is missing returns null
    /// rather than an error.
    /// </summary>
    public async Task<byte[]> DownloadFileAsync(int documentId)
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        DocumentEntity document = await context.Documents.SingleAsync(p => p.Id == documentId);
        string fullPath = document.FilePath + document.FileName;

        if (File.Exists(fullPath))
        {
          // Read the file content asynchronously
          using (var fileStream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
          {
            // The buffer is sized to the whole file, so the result holds the full content in one
            // array.
            byte[] fileData = new byte[fileStream.Length];
            await fileStream.ReadAsync(fileData, 0, fileData.Length);
            return fileData;
          }
        }

        return null;
      }
    }

    /// <summary>
    /// The caller gives both parts, and they are joined with no separator added, so filePath must
    /// end in one. Paths outside the storage folders return null, as do missing files.
    /// </summary>
    public async Task<byte[]> DownloadFromFilePathAsync(string filePath, string fileName)
    {
      string fullPath = filePath + fileName;

      if (IsInStorageFolder(fullPath) && File.Exists(fullPath))
      {
        // Read the file content asynchronously
        using (var fileStream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
        {
          byte[] fileBytes = new byte[fileStream.Length];
          await fileStream.ReadAsync(fileBytes, 0, fileBytes.Length);
          return fileBytes;
        }
      }

      return null;
    }

    /// <summary>
    /// Writes a service-claim file under the environment root and renames it on collision in the
    /// form name(1).ext. It then stores the row and audits it. The document's FileName and FilePath
    /// are changed in place to the values actually used.
    /// </summary>
    public async Task<int> AddServiceClaimDocumentAsync(ServiceClaimDocument document, byte[] fileData, string FullName, int auditUserId)
    {
      // A name gives FullName\Service Claim Documents; a blank or whitespace name falls back to
      // General.
      string subDirectory = !string.IsNullOrWhiteSpace(FullName)
        ? Path.Combine(FullName, "Service Claim Documents")
        : "General";

      // Checks the subfolder before anything is created. A FullName such as ..\x would resolve
      // above the root and throw here.
      EnsureWithinFolder(ConstructFilePath(string.Empty, null), subDirectory);
      string filePath = ConstructFilePath(subDirectory, document.FileName);

      // Ensure unique file name
      string uniqueFileName = GetUniqueFileName(filePath);
      // The stored name is the one finally written, for example report(1).pdf when report.pdf
      // already exists.
      document.FileName = Path.GetFileName(uniqueFileName);

      // Write file to disk
      Directory.CreateDirectory(Path.GetDirectoryName(uniqueFileName));
      await WriteFileAsync(uniqueFileName, fileData);

      // Update document entity with file path
      document.FilePath = Path.GetDirectoryName(uniqueFileName) + Path.DirectorySeparatorChar;
      ServiceClaimDocumentEntity entity = Mapper.MapServiceClaimDocument(document);

      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        // A document that already has an Id is not inserted, but its file has still been written,
        // and that Id is returned.
        if (entity.Id == 0)
        {
          context.Documents.Add(entity);
          await context.SaveChangesAsync();

          // The audit runs after the save because it records the Id the insert produced.
          await AuditTrail.AuditAsync(context, auditUserId, null, null, entity.Id, AuditObject.Document, AuditType.New);
        }
      }

      return entity.Id;
    }

    /// <summary>
    /// Writes into the fixed Hazard Documents folder under the environment root. It keeps the given
    /// name, so WriteAsync's FileMode.Create replaces any file with the same name.
    /// </summary>
    public async Task<int> AddHazardDocumentAsync(HazardDocument document, byte[] fileData, int auditUserId)
    {
      string subDirectory = "Hazard Documents";

      string filePath = ConstructFilePath(subDirectory, document.FileName);

      // Write file to disk
      Directory.CreateDirectory(Path.GetDirectoryName(filePath));
      await WriteFileAsync(filePath, fileData);

      // Update document entity with file path
      document.FilePath = Path.GetDirectoryName(filePath) + Path.DirectorySeparatorChar;
      HazardDocumentEntity entity = Mapper.MapDocument(document);

      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        if (entity.Id == 0)
        {
          context.Documents.Add(entity);
          await context.SaveChangesAsync();

          await AuditTrail.AuditAsync(context, auditUserId, null, null, entity.Id, AuditObject.Hazard, AuditType.New);
        }
      }

      return entity.Id;
    }
    /// <summary>
    /// Returns filePath unchanged when no such file exists. Otherwise it tries numbered names until
    /// one is free: with report.pdf taken, it tries report(1).pdf, then report(2).pdf, always
    /// counting from the original base name.
    /// </summary>
    private string GetUniqueFileName(string filePath)
    {
      string directory = Path.GetDirectoryName(filePath);
      string fileNameWithoutExt = Path.GetFileNameWithoutExtension(filePath);
      string extension = Path.GetExtension(filePath);

      int count = 1;
      string uniqueFilePath = filePath;

      while (File.Exists(uniqueFilePath))
      {
        uniqueFilePath = Path.Combine(directory, $"{fileNameWithoutExt}({count++}){extension}");
      }

      return uniqueFilePath;
    }

    /// <summary>
    /// Writes the file under E:\FullName\ or E:\General\ and returns a Document describing it,
    /// stamped with local time. It adds no database row, and WriteAllBytes replaces a file of the
    /// same name.
    /// </summary>
    public Document UploadFile(byte[] fileData, string fileName, FileCategory category = FileCategory.None, User user = null)
    {
      string filePath = "E:\\";
      if (user != null)
      {
        filePath += user.FullName + "\\";
      }
      else
      {
        filePath += "General\\";
      }
      // filePath ends in a separator, so the FileInfo's Directory is that folder itself. Create
      // makes it and any missing parents, for example E:\General.
      FileInfo directoryName = new FileInfo(filePath);
      directoryName.Directory.Create();
      // The name is checked after the folder exists but before any bytes are written, so a name
      // that climbs out of the folder throws without writing anything.
      EnsureWithinFolder(filePath, fileName);
      File.WriteAllBytes(filePath + fileName, fileData);

      return new Document
      {
        FileName = fileName,
        FilePath = filePath,
        FileCategory = category,
        Date = DateTime.Now
      };
    }

    /// <summary>
    /// OfType limits the lookup to user documents, so an Id that belongs to another kind finds
    /// nothing. SaveChanges still runs and has nothing to write.
    /// </summary>
    public void DeleteDocument(UserDocument document)
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        UserDocumentEntity documentEntity = context.Documents.OfType<UserDocumentEntity>()
          .FirstOrDefault(p => p.Id == document.Id);

        if (documentEntity != null)
        {
          String filePath = documentEntity.FilePath + documentEntity.FileName;
          if (File.Exists(filePath))
          {
            File.Delete(filePath);
          }
          context.Documents.Remove(documentEntity);
        }
        context.SaveChanges();
      }
    }

    /// <summary>
    /// Same steps as the user-document delete, limited to service-document rows.
    /// </summary>
    public void DeleteServiceDocumentDocument(ServiceDocumentDocument document)
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        ServiceDocumentDocumentEntity documentEntity = context.Documents.OfType<ServiceDocumentDocumentEntity>()
          .FirstOrDefault(p => p.Id == document.Id);

        if (documentEntity != null)
        {
          String filePath = documentEntity.FilePath + documentEntity.FileName;
          if (File.Exists(filePath))
          {
            File.Delete(filePath);
          }
          context.Documents.Remove(documentEntity);
        }
        context.SaveChanges();
      }
    }

    /// <summary>
    /// Same steps as the user-document delete, limited to policies rows.
    /// </summary>
    public void DeletePoliciesDocument(PoliciesDocument document)
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        PoliciesDocumentEntity documentEntity = context.Documents.OfType<PoliciesDocumentEntity>()
          .FirstOrDefault(p => p.Id == document.Id);

        if (documentEntity != null)
        {
          String filePath = documentEntity.FilePath + documentEntity.FileName;
          if (File.Exists(filePath))
          {
            File.Delete(filePath);
          }
          context.Documents.Remove(documentEntity);
        }
        context.SaveChanges();
      }
    }
    /// <summary>
    /// Unlike DeleteDocumentsAsync, this saves after each removal, so documents handled before a
    /// failure stay deleted.
    /// </summary>
    public void DeleteDocuments(List<Document> documents)
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        foreach (var document in documents)
        {
          DocumentEntity documentEntity = context.Documents.FirstOrDefault(p => p.Id == document.Id);
          if (documentEntity != null)
          {
            string filePath = documentEntity.FilePath + documentEntity.FileName;
            if (File.Exists(filePath))
            {
              File.Delete(filePath);
            }
            context.Documents.Remove(documentEntity);

            context.SaveChanges();
          }
        }
      }
    }
    /// <summary>
    /// Writes the photo file as UploadFile does, then attaches a new PhotoIdEntity to the stored
    /// user.
    /// </summary>
    public PhotoId UploadPhoto(byte[] fileData, string fileName, User user)
    {
      string filePath = "E:\\";
      if (user != null)
      {
        filePath += user.FullName + "\\";
      }
      else
      {
        filePath += "General\\";
      }
      FileInfo directoryName = new FileInfo(filePath);
      directoryName.Directory.Create();
      EnsureWithinFolder(filePath, fileName);
      File.WriteAllBytes(filePath + fileName, fileData);

      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        // PhotoId is included so the user's current photo is loaded before it is replaced. A user
        // Id with no row gives null, the same as a null user.
        UserEntity userEntity = user == null ? null : context.Users.Include(p => p.PhotoId).Where(p => p.Id == user.Id).FirstOrDefault();
        PhotoIdEntity photoIdEntity = new PhotoIdEntity
        {
          FileName = fileName,
          FilePath = filePath,
          UserId = userEntity?.Id ?? 0
        };
        // A photo of no stored user has no row to hold it: only its file is kept.
        if (userEntity != null)
        {
          // The new photo is reached through the tracked user, so the save below inserts it along
          // with the link.
          userEntity.PhotoId = photoIdEntity;
        }

        // With no stored user nothing is tracked, and the save writes nothing.
        context.SaveChanges();

        // Without a stored user the returned photo has UserId 0 and comes from an entity that was
        // never saved.
        return Mapper.MapPhotoId(photoIdEntity);
      }
    }
    /// <summary>
    /// Single throws when no row has documentId. A missing file returns null.
    /// </summary>
    public byte[] DownloadFile(int documentId)
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        DocumentEntity document = context.Documents.Single(p => p.Id == documentId);

        string existingFilePath = document.FilePath + document.FileName;

        FileInfo file = new FileInfo(existingFilePath);
        byte[] bytes = null;

        if (file.Exists)
        {
          bytes = File.ReadAllBytes(existingFilePath);
        }
        return bytes;
      }
    }

    /// <summary>
    /// Reads a caller-given path only when it lies in a storage folder and exists; otherwise it
    /// returns null. The two parts are joined with no separator added.
    /// </summary>
    public byte[] DownloadFromFilePath(string filePath, string fileName)
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        string existingFilePath = filePath + fileName;

        if (IsInStorageFolder(existingFilePath) && File.Exists(existingFilePath))
        {
          return File.ReadAllBytes(existingFilePath);
        }

        return null;
      }
    }

    /// <summary>
    /// Returns only user documents owned by that user, filtered in the database and mapped in
    /// memory.
    /// </summary>
    public List<Document> GetDocuments(int id)
    {
      List<Document> documents = new List<Document>();
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        documents.AddRange(context.Documents.OfType<UserDocumentEntity>().
          Where(p => p.UserId == id).ToList().
          Select(p => Mapper.MapDocument(p)));
      }

      return documents;
    }

    /// <summary>
    /// Filters policies documents by category in the database, then maps them in memory.
    /// </summary>
    public List<PoliciesDocument> GetPoliciesDocumentsByCategory(FileCategory fileCategory)
    {
      List<PoliciesDocument> documents = new List<PoliciesDocument>();
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        documents = ((context.Documents.OfType<PoliciesDocumentEntity>()).
          Where(p => p.FileCategory == fileCategory).ToList()).
          Select(p =>
          {
            return Mapper.MapPoliciesDocument(p);
          }).ToList();
      }

      return documents;
    }

    /// <summary>
    /// Combines every document attached to the user's service lines with the user's own documents
    /// in the SIGIDocuments category, service documents first.
    /// </summary>
    public List<Document> GetAllServiceDocumentDocumentsByUserId(int UserId)
    {
      List<ServiceDocumentDocument> serviceDocuments = new List<ServiceDocumentDocument>();
      List<Document> documents = new List<Document>();
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        // The nested Include loads each service line's service documents and their files in one
        // query, so the loops below make no further queries.
        var serviceLines = (
            from p in context.ServiceLines.Include(p => p.ServiceDocuments)
              .Include(p => p.ServiceDocuments.Select(d => d.Documents))
          where p.UserId == UserId
          select p
        ).ToList();

        foreach (var serviceLine in serviceLines)
        {
          foreach (var serviceDocument in serviceLine.ServiceDocuments)
          {
            foreach (var serviceDocumentDocument in serviceDocument.Documents)
            {
              serviceDocuments.Add(Mapper.MapServiceDocumentDocument(serviceDocumentDocument));
            }
          }
        }

        // All of the user's documents are loaded, and the category filter below runs in memory on
        // the mapped list.
        List<UserDocument> SigiDocuments = (context.Documents.OfType<UserDocumentEntity>().
         Where(p => p.UserId == UserId).ToList()).
         Select(p =>
         {
           return Mapper.MapDocument(p);
         }).ToList();

        SigiDocuments = SigiDocuments.Where(
          p =>
          p.FileCategory == FileCategory.SIGIDocuments).ToList();

        documents.AddRange(serviceDocuments);
        documents.AddRange(SigiDocuments);
      }
      return documents;
    }

    /// <summary>
    /// Combines the user's own Claim-category documents with every claim document reached through
    /// claim, service document and service line, with the user documents first.
    /// </summary>
    public List<Document> GetAllServiceClaimDocumentsByUserId(int UserId)
    {
      List<Document> documents = new List<Document>();
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        // The ownership filter follows the navigation chain in the database query, and Include
        // loads the same chain with each row.
        List<ServiceClaimDocument> serviceDocuments = (context.Documents.OfType<ServiceClaimDocumentEntity>()
          .Include(p => p.ServiceClaim.ServiceDocument.ServiceLine)
          .Where(p => p.ServiceClaim.ServiceDocument.ServiceLine.UserId == UserId).ToList()).Select
          (p =>
          {
            return Mapper.MapDocument(p);
          }).ToList();

        List<UserDocument> SigiDocuments = (context.Documents.OfType<UserDocumentEntity>().
          Where(p => p.UserId == UserId).ToList()).
          Select(p =>
          {
            return Mapper.MapDocument(p);
          }).ToList();

        // The Claim filter runs in memory after all of the user's documents have been loaded and
        // mapped.
        SigiDocuments = SigiDocuments.Where(
          p =>
          p.FileCategory == FileCategory.Claim).ToList();


        documents.AddRange(SigiDocuments);
        documents.AddRange(serviceDocuments);
      }
      return documents;
    }

    /// <summary>
    /// Returns the user's documents of every category, mapped in memory.
    /// </summary>
    public List<UserDocument> GetUserDocumentsById(int userId)
    {
      List<UserDocument> documents = new List<UserDocument>();
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        documents = (context.Documents.OfType<UserDocumentEntity>().
          Where(p => p.UserId == userId).ToList()).
          Select(p =>
          {
            return Mapper.MapDocument(p);
          }).ToList();
      }
      return documents;
    }

    /// <summary>
    /// Returns the documents attached to one service document.
    /// </summary>
    public List<ServiceDocumentDocument> GetServiceDocumentDocuments(int serviceDocumentId)
    {
      List<ServiceDocumentDocument> documents = new List<ServiceDocumentDocument>();
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        documents = (context.Documents.OfType<ServiceDocumentDocumentEntity>().
          Where(p => p.ServiceDocumentId == serviceDocumentId).ToList()).
          Select(p =>
          {
            return Mapper.MapServiceDocumentDocument(p);
          }).ToList();
      }
      return documents;
    }

    /// <summary>
    /// Works like GetServiceClaimDocumentsAsync, but synchronously.
    /// </summary>
    public List<ServiceClaimDocument> GetServiceClaimDocuments(int claimId)
    {
      List<ServiceClaimDocument> documents = new List<ServiceClaimDocument>();
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        documents = (context.Documents.OfType<ServiceClaimDocumentEntity>().
          Where(p => p.ServiceClaimId == claimId).ToList()).
          Select(p =>
          {
            return Mapper.MapDocument(p);
          }).ToList();
      }
      return documents;
    }
    /// <summary>
    /// Both the owner and the category are filtered in the database, unlike the per-user methods
    /// above that filter the category in memory.
    /// </summary>
    public List<Document> GetDocumentsByType(int id, FileCategory fileCategory)
    {
      List<Document> documents = new List<Document>();
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        documents.AddRange(context.Documents.OfType<UserDocumentEntity>().
          Where(p => p.UserId == id && p.FileCategory == fileCategory).ToList().
          Select(p => Mapper.MapDocument(p)));
      }

      return documents;
    }

    /// <summary>
    /// Stores a user document under E:\FullName\User Documents\ or E:\General\, renames it on
    /// collision, then inserts and audits the row. It returns the new Id, or the given Id unchanged
    /// when the document already had one.
    /// </summary>
    public int AddUserDocument(UserDocument document, byte[] fileData, int auditUserId)
    {
      string filePath = "E:\\";
      if (document.User != null)
      {
        filePath = filePath + document.User.FullName + "\\User Documents\\";
      }
      else
      {
        filePath += "General\\";
      }

      FileInfo directoryName = new FileInfo(filePath);
      directoryName.Directory.Create();

      string extensionName = Path.GetExtension(document.FileName);
      string nameWithoutExtension = Path.GetFileNameWithoutExtension(document.FileName);
      int count = 1;
      // The number is appended straight to the original base name with no brackets: report.pdf
      // becomes report1.pdf, then report2.pdf. Because the base stays fixed, numbers never stack,
      // so the result is never report11.pdf.
      while (File.Exists(filePath + document.FileName))
      {
        document.FileName = nameWithoutExtension + count.ToString() + extensionName;
        count++;
      }

      // The check runs after renaming, because renaming can only change the name and not its
      // folder.
      EnsureWithinFolder(filePath, document.FileName);
      File.WriteAllBytes(filePath + document.FileName, fileData);

      document.FilePath = filePath;
      UserDocumentEntity entity = Mapper.MapDocument(document);

      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        if (entity.Id == 0)
        {
          context.Documents.Add(entity);
          context.SaveChanges();

          AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Document, AuditType.New);
        }
      }

      return entity.Id;
    }

    /// <summary>
    /// Writes each document from its own DocumntBytes into one shared folder. Each document then
    /// gets its own context, save and audit record, so documents handled before a failure stay
    /// stored.
    /// </summary>
    public void AddServiceDocumentDocuments(List<ServiceDocumentDocumentWithBytes> documents, byte[] fileData, string FullName, int auditUserId)
    {
      string filePath = "E:\\";
      if (!string.IsNullOrWhiteSpace(FullName))
      {
        filePath = filePath + FullName + "\\Service Documents\\";
      }
      else
      {
        filePath += "General\\";
      }

      FileInfo directoryName = new FileInfo(filePath);
      directoryName.Directory.Create();

      foreach (ServiceDocumentDocumentWithBytes document in documents)
      {
        string extensionName = Path.GetExtension(document.ServiceDocumentDocument.FileName);
        string nameWithoutExtension = Path.GetFileNameWithoutExtension(document.ServiceDocumentDocument.FileName);
        int count = 1;
        // The collision check also sees files written earlier in this loop, so two entries with
        // the same name end up as name.ext and name1.ext.
        while (File.Exists(filePath + document.ServiceDocumentDocument.FileName))
        {
          document.ServiceDocumentDocument.FileName = nameWithoutExtension + count.ToString() + extensionName;
          count++;
        }
        EnsureWithinFolder(filePath, document.ServiceDocumentDocument.FileName);
        File.WriteAllBytes(filePath + document.ServiceDocumentDocument.FileName, document.DocumntBytes);

        document.ServiceDocumentDocument.FilePath = filePath;
        ServiceDocumentDocumentEntity entity = Mapper.MapServiceDocumentDocument(document.ServiceDocumentDocument);
        using (RaldalioDevDB context = DbContextFactory.Create())
        {
          if (entity.Id == 0)
          {
            context.Documents.Add(entity);
            context.SaveChanges();

            AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Document, AuditType.New);
          }
        }
      }
    }

    /// <summary>
    /// The synchronous counterpart of AddServiceClaimDocumentAsync. It always uses E:\ instead of
    /// the environment root and numbers clashing names as name1.ext instead of name(1).ext.
    /// </summary>
    public int AddServiceClaimDocument(ServiceClaimDocument document, byte[] fileData, string FullName, int auditUserId)
    {
      string filePath = "E:\\";
      if (!string.IsNullOrWhiteSpace(FullName))
      {
        filePath = filePath + FullName + "\\Service Claim Documents\\";
      }
      else
      {
        filePath += "General\\";
      }

      FileInfo directoryName = new FileInfo(filePath);
      directoryName.Directory.Create();

      string extensionName = Path.GetExtension(document.FileName);
      string nameWithoutExtension = Path.GetFileNameWithoutExtension(document.FileName);
      int count = 1;
      while (File.Exists(filePath + document.FileName))
      {
        document.FileName = nameWithoutExtension + count.ToString() + extensionName;
        count++;
      }
      EnsureWithinFolder(filePath, document.FileName);
      File.WriteAllBytes(filePath + document.FileName, fileData);

      document.FilePath = filePath;
      ServiceClaimDocumentEntity entity = Mapper.MapServiceClaimDocument(document);

      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        if (entity.Id == 0)
        {
          context.Documents.Add(entity);
          context.SaveChanges();

          AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Document, AuditType.New);
        }
      }

      return entity.Id;
    }

    /// <summary>
    /// Same per-document steps as AddServiceDocumentDocuments, but for claim documents under
    /// Service Claim Documents, with one context, save and audit per document.
    /// </summary>
    public void AddServiceClaimDocuments(List<ClaimDocumentWithBytes> documents, string FullName, int auditUserId)
    {
      string filePath = "E:\\";
      if (!string.IsNullOrWhiteSpace(FullName))
      {
        filePath = filePath + FullName + "\\Service Claim Documents\\";
      }
      else
      {
        filePath += "General\\";
      }

      FileInfo directoryName = new FileInfo(filePath);
      directoryName.Directory.Create();

      foreach (ClaimDocumentWithBytes document in documents)
      {
        string extensionName = Path.GetExtension(document.ClaimDocument.FileName);
        string nameWithoutExtension = Path.GetFileNameWithoutExtension(document.ClaimDocument.FileName);
        int count = 1;
        while (File.Exists(filePath + document.ClaimDocument.FileName))
        {
          document.ClaimDocument.FileName = nameWithoutExtension + count.ToString() + extensionName;
          count++;
        }
        EnsureWithinFolder(filePath, document.ClaimDocument.FileName);
        File.WriteAllBytes(filePath + document.ClaimDocument.FileName, document.DocumntBytes);

        document.ClaimDocument.FilePath = filePath;
        ServiceClaimDocumentEntity entity = Mapper.MapServiceClaimDocument(document.ClaimDocument);
        using (RaldalioDevDB context = DbContextFactory.Create())
        {
          if (entity.Id == 0)
          {
            context.Documents.Add(entity);
            context.SaveChanges();

            AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Document, AuditType.New);
          }
        }
      }
    }

    /// <summary>
    /// Same steps as the overload above, writing each document from its own DocumntBytes.
    /// </summary>
    public void AddServiceDocumentDocuments(List<ServiceDocumentDocumentWithBytes> documents, string FullName, int auditUserId)
    {
      string filePath = "E:\\";
      if (!string.IsNullOrWhiteSpace(FullName))
      {
        filePath = filePath + FullName + "\\Service Documents\\";
      }
      else
      {
        filePath += "General\\";
      }

      FileInfo directoryName = new FileInfo(filePath);
      directoryName.Directory.Create();

      foreach (ServiceDocumentDocumentWithBytes document in documents)
      {
        string extensionName = Path.GetExtension(document.ServiceDocumentDocument.FileName);
        string nameWithoutExtension = Path.GetFileNameWithoutExtension(document.ServiceDocumentDocument.FileName);
        int count = 1;
        while (File.Exists(filePath + document.ServiceDocumentDocument.FileName))
        {
          document.ServiceDocumentDocument.FileName = nameWithoutExtension + count.ToString() + extensionName;
          count++;
        }
        EnsureWithinFolder(filePath, document.ServiceDocumentDocument.FileName);
        File.WriteAllBytes(filePath + document.ServiceDocumentDocument.FileName, document.DocumntBytes);

        document.ServiceDocumentDocument.FilePath = filePath;
        ServiceDocumentDocumentEntity entity = Mapper.MapServiceDocumentDocument(document.ServiceDocumentDocument);
        using (RaldalioDevDB context = DbContextFactory.Create())
        {
          if (entity.Id == 0)
          {
            context.Documents.Add(entity);
            context.SaveChanges();

            AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Document, AuditType.New);
          }
        }
      }
    }

    /// <summary>
    /// Writes into the fixed folder E:\Hazard Documents\ under the given name, so WriteAllBytes
    /// replaces any same-named file. It then inserts the row and audits it under the Hazard object.
    /// </summary>
    public int AddHazardDocument(HazardDocument document, byte[] fileData, int auditUserId)
    {
      string filePath = "E:\\Hazard Documents\\";

      FileInfo directoryName = new FileInfo(filePath);
      directoryName.Directory.Create();
      EnsureWithinFolder(filePath, document.FileName);
      File.WriteAllBytes(filePath + document.FileName, fileData);

      document.FilePath = filePath;
      HazardDocumentEntity entity = Mapper.MapDocument(document);

      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        if (entity.Id == 0)
        {
          context.Documents.Add(entity);
          context.SaveChanges();

          AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Hazard, AuditType.New);
        }
      }

      return entity.Id;
    }

    /// <summary>
    /// Without a name, files go to General\Expense Documents. The given name is kept, so an
    /// existing file with it is replaced.
    /// </summary>
    public int AddExpenseDocument(ExpenseDocument document, byte[] fileData, string fullName, int auditUserId)
    {
      string filePath = "E:\\";
      if (!string.IsNullOrWhiteSpace(fullName))
      {
        filePath = filePath + fullName + "\\Expense Documents\\";
      }
      else
      {
        filePath += "General\\Expense Documents\\";
      }

      FileInfo directoryName = new FileInfo(filePath);
      directoryName.Directory.Create();
      EnsureWithinFolder(filePath, document.FileName);
      File.WriteAllBytes(filePath + document.FileName, fileData);

      document.FilePath = filePath;
      ExpenseDocumentEntity entity = Mapper.MapDocument(document);

      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        if (entity.Id == 0)
        {
          context.Documents.Add(entity);
          context.SaveChanges();

          AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Expense, AuditType.New);
        }
      }

      return entity.Id;
    }

    /// <summary>
    /// Attaches the mapped entity as Modified, so every mapped column is written from the supplied
    /// document. An Id of 0 changes nothing and returns 0.
    /// </summary>
    public int UpdatePoliciesDocument(PoliciesDocument document, int auditUserId)
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        PoliciesDocumentEntity entity = Mapper.MapPoliciesDocument(document);

        if (entity.Id != 0)
        {
          context.Entry(entity).State = EntityState.Modified;
          context.SaveChanges();

          AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Policies, AuditType.Update);
        }

        return entity.Id;
      }
    }

    /// <summary>
    /// Entries with Id 0 are skipped. Each other entry is saved and audited on its own, so earlier
    /// updates stay in place if a later one fails.
    /// </summary>
    public void UpdateUserDocuments(List<UserDocument> documents, int auditUserId)
    {
      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        foreach (var document in documents)
        {
          UserDocumentEntity entity = Mapper.MapDocument(document);

          if (entity.Id != 0)
          {
            context.Entry(entity).State = EntityState.Modified;
            context.SaveChanges();

            AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Document, AuditType.Update);
          }
        }
      }
    }

    /// <summary>
    /// The file is written, replacing any same-named file, before the duplicate check. When any
    /// document row of any kind already has this FileName, no row is added and the returned Id
    /// stays 0 for a new document.
    /// </summary>
    public int AddPoliciesDocument(PoliciesDocument document, byte[] fileData, int auditUserId)
    {
      string filePath = "E:\\Policies Procedures Resources Documents\\";

      FileInfo directoryName = new FileInfo(filePath);
      directoryName.Directory.Create();
      EnsureWithinFolder(filePath, document.FileName);
      File.WriteAllBytes(filePath + document.FileName, fileData);

      document.FilePath = filePath;
      PoliciesDocumentEntity entity = Mapper.MapPoliciesDocument(document);

      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        if (entity.Id == 0)
        {
          // The check matches FileName alone and ignores the folder.
          var fileExists = context.Documents.Any(p => p.FileName == entity.FileName);
          if (!fileExists)
          {
            context.Documents.Add(entity);
            context.SaveChanges();

            AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.Policies, AuditType.New);
          }
        }
      }

      return entity.Id;
    }

    /// <summary>
    /// Writes into the fixed folder E:\Client Review Documents\ under the given name, then inserts
    /// the row and audits it under the ClientReview object.
    /// </summary>
    public int AddClientReviewDocument(ClientReviewDocument document, byte[] fileData, int auditUserId)
    {
      string filePath = "E:\\Client Review Documents\\";

      FileInfo directoryName = new FileInfo(filePath);
      directoryName.Directory.Create();
      EnsureWithinFolder(filePath, document.FileName);
      File.WriteAllBytes(filePath + document.FileName, fileData);

      document.FilePath = filePath;
      ClientReviewDocumentEntity entity = Mapper.MapDocument(document);

      using (RaldalioDevDB context = DbContextFactory.Create())
      {
        if (entity.Id == 0)
        {
          context.Documents.Add(entity);
          context.SaveChanges();

          AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.ClientReview, AuditType.New);
        }
      }

      return entity.Id;
    }
  }
}
