using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.User;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class DocumentServiceTests
    {
        private readonly DocumentService _service = new DocumentService();
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        private User _user;
        private int _serviceDocumentId, _claimId, _hazardId, _reviewId, _expenseId;

        public DocumentServiceTests()
        {
            TestDatabase.Create().Dispose();
            using (var db = TestDatabase.Create())
            {
                var user = new UserEntity
                {
                    UserId = _tag, FirstName = "Doc", LastName = _tag, UserType = UserType.Staff,
                    Role = new RoleEntity { Value = "Staff", RoleType = RoleType.Staff, Rank = 1 },
                    PhotoId = new PhotoIdEntity(), Profile = new ProfileEntity(), Address = new AddressEntity()
                };
                var line = new ServiceLineEntity
                {
                    User = user, ServiceType = new ServiceTypeEntity { Name = "Support", PayrollCode = new PayrollCodeEntity { Name = "ORD" } },
                    NASC = new NASCEntity { Name = "NASC", Funder = new FunderEntity { Name = "Funder" } }
                };
                var claim = new ServiceClaimEntity { ServiceDocument = new ServiceDocumentEntity { ServiceLine = line }, CreatedBy = user };
                var hazard = new HazardReportFormEntity { User = user };
                var review = new ClientReviewFormEntity { User = user, Goal = new GoalEntity { User = user } };
                var expense = new ExpenseEntity { User = user };
                db.ServiceClaims.Add(claim);
                db.Forms.Add(hazard);
                db.Forms.Add(review);
                db.Expenses.Add(expense);
                db.SaveChanges();
                _user = new User { Id = user.Id, FirstName = "Doc", LastName = _tag, UserType = UserType.Staff };
                _serviceDocumentId = claim.ServiceDocumentId;
                _claimId = claim.Id;
                _hazardId = hazard.Id;
                _reviewId = review.Id;
                _expenseId = expense.Id;
            }
        }

        private static byte[] Bytes(string text) => Encoding.UTF8.GetBytes(text);

        private static bool Stored(Document document) => File.Exists(document.FilePath + document.FileName);

        private static bool Audited(int objectId, AuditObject auditObject)
        {
            using (var db = TestDatabase.Create())
                return db.Audits.Any(a => a.ObjectId == objectId && a.AuditObject == auditObject);
        }

        [Fact]
        public async Task UploadsFilesAndPhotosAndDownloadsOnlyFromTheStorageFolder()
        {
            Document file = _service.UploadFile(Bytes("id card"), "id.png", FileCategory.SIGIDocuments, _user);
            Assert.Equal(FileCategory.SIGIDocuments, file.FileCategory);
            Assert.Equal("id card", Encoding.UTF8.GetString(_service.DownloadFromFilePath(file.FilePath, file.FileName)));
            Assert.Equal("id card", Encoding.UTF8.GetString(await _service.DownloadFromFilePathAsync(file.FilePath, file.FileName)));
            Assert.Null(_service.DownloadFromFilePath(Path.GetDirectoryName(GetType().Assembly.Location) + "/", "Raldalio.Tests.dll"));

            PhotoId photo = _service.UploadPhoto(Bytes("face"), "photo.jpg", _user);
            using (var db = TestDatabase.Create())
                Assert.Equal("photo.jpg", db.Users.Include(u => u.PhotoId).Single(u => u.Id == _user.Id).PhotoId.FileName);
            Assert.Equal("face", Encoding.UTF8.GetString(_service.DownloadFromFilePath(photo.FilePath, photo.FileName)));
            File.Delete(file.FilePath + file.FileName);
            File.Delete(photo.FilePath + photo.FileName);
            // A photo of no user keeps its file in the general folder.
            photo = _service.UploadPhoto(Bytes("anyone"), "general.jpg", null);
            Assert.Equal("anyone", Encoding.UTF8.GetString(_service.DownloadFromFilePath(photo.FilePath, photo.FileName)));
            File.Delete(photo.FilePath + photo.FileName);
        }

        [Fact]
        public async Task UserDocumentsAreStoredRenamedListedAndDeleted()
        {
            var first = new UserDocument { UserId = _user.Id, User = _user, FileName = "plan.pdf", FileCategory = FileCategory.SIGIDocuments };
            var second = new UserDocument { UserId = _user.Id, User = _user, FileName = "plan.pdf", FileCategory = FileCategory.SIGIDocuments };
            first.Id = _service.AddUserDocument(first, Bytes("one"), _user.Id);
            second.Id = _service.AddUserDocument(second, Bytes("two"), _user.Id);
            Assert.Equal("plan1.pdf", second.FileName);
            Assert.True(Audited(second.Id, AuditObject.Document));
            Assert.Equal("two", Encoding.UTF8.GetString(_service.DownloadFile(second.Id)));
            Assert.Equal("two", Encoding.UTF8.GetString(await _service.DownloadFileAsync(second.Id)));
            Assert.Equal(2, _service.GetUserDocumentsById(_user.Id).Count);
            Assert.Equal(2, _service.GetDocuments(_user.Id).Count);

            first.FileCategory = FileCategory.Claim;
            _service.UpdateUserDocuments(new List<UserDocument> { first }, _user.Id);
            Assert.Equal(first.Id, _service.GetDocumentsByType(_user.Id, FileCategory.Claim).Single().Id);

            _service.DeleteDocument(first);
            await _service.DeleteDocumentsAsync(new List<Document> { second });
            Assert.False(Stored(first) || Stored(second));
            Assert.Empty(_service.GetDocuments(_user.Id));
        }

        [Fact]
        public async Task ServiceAndClaimDocumentsAreStoredWithTheirOwnBytesAndListedPerClient()
        {
            _service.AddServiceDocumentDocuments(new List<ServiceDocumentDocumentWithBytes>
            {
                new ServiceDocumentDocumentWithBytes(new ServiceDocumentDocument { ServiceDocumentId = _serviceDocumentId, FileName = "plan.pdf" }, Bytes("plan A")),
                new ServiceDocumentDocumentWithBytes(new ServiceDocumentDocument { ServiceDocumentId = _serviceDocumentId, FileName = "plan.pdf" }, Bytes("plan B"))
            }, _user.FullName, _user.Id);
            _service.AddServiceDocumentDocuments(new List<ServiceDocumentDocumentWithBytes>
            {
                new ServiceDocumentDocumentWithBytes(new ServiceDocumentDocument { ServiceDocumentId = _serviceDocumentId, FileName = "old.pdf" }, Bytes("own"))
            }, Bytes("shared"), _user.FullName, _user.Id);
            var plans = _service.GetServiceDocumentDocuments(_serviceDocumentId);
            Assert.Equal(new[] { "plan.pdf", "plan1.pdf", "old.pdf" }, plans.Select(p => p.FileName));
            Assert.Equal(new[] { "plan A", "plan B", "own" }, plans.Select(p => Encoding.UTF8.GetString(_service.DownloadFile(p.Id))));

            var sigi = new UserDocument { UserId = _user.Id, User = _user, FileName = "sigi.pdf", FileCategory = FileCategory.SIGIDocuments };
            sigi.Id = _service.AddUserDocument(sigi, Bytes("sigi"), _user.Id);
            Assert.Equal(4, _service.GetAllServiceDocumentDocumentsByUserId(_user.Id).Count);

            _service.AddServiceClaimDocument(new ServiceClaimDocument { ServiceClaimId = _claimId, FileName = "invoice.pdf" }, Bytes("c1"), _user.FullName, _user.Id);
            _service.AddServiceClaimDocuments(new List<ClaimDocumentWithBytes> { new ClaimDocumentWithBytes(new ServiceClaimDocument { ServiceClaimId = _claimId, FileName = "invoice.pdf" }, Bytes("c2")) }, _user.FullName, _user.Id);
            await _service.AddServiceClaimDocumentAsync(new ServiceClaimDocument { ServiceClaimId = _claimId, FileName = "receipt.pdf" }, Bytes("r1"), _user.FullName, _user.Id);
            int asyncId = await _service.AddServiceClaimDocumentAsync(new ServiceClaimDocument { ServiceClaimId = _claimId, FileName = "receipt.pdf" }, Bytes("r2"), _user.FullName, _user.Id);
            Assert.True(Audited(asyncId, AuditObject.Document));
            var claims = await _service.GetServiceClaimDocumentsAsync(_claimId);
            Assert.Equal(new[] { "invoice.pdf", "invoice1.pdf", "receipt.pdf", "receipt(1).pdf" }, claims.Select(c => c.FileName));
            Assert.Equal("r2", Encoding.UTF8.GetString(_service.DownloadFile(asyncId)));
            Assert.Equal("r2", Encoding.UTF8.GetString(_service.DownloadFromFilePath(claims[3].FilePath, claims[3].FileName)));
            Assert.Equal(4, _service.GetServiceClaimDocuments(_claimId).Count);
            Assert.Equal(4, _service.GetAllServiceClaimDocumentsByUserId(_user.Id).Count);

            _service.DeleteServiceDocumentDocument(plans[0]);
            Assert.False(Stored(plans[0]));
            Assert.Equal(2, _service.GetServiceDocumentDocuments(_serviceDocumentId).Count);
            _service.DeleteDocuments(plans.Skip(1).Concat<Document>(claims).Concat(new[] { sigi }).ToList());
            Assert.DoesNotContain(plans.Concat<Document>(claims), Stored);
        }

        [Fact]
        public async Task PoliciesAndFormDocumentsAreStoredUpdatedAndDeleted()
        {
            var policy = new PoliciesDocument { FileName = "privacy " + _tag + ".pdf", FileCategory = FileCategory.SIGIDocuments };
            policy.Id = _service.AddPoliciesDocument(policy, Bytes("policy"), _user.Id);
            Assert.Equal(0, _service.AddPoliciesDocument(new PoliciesDocument { FileName = policy.FileName }, Bytes("again"), _user.Id));
            Assert.True(Audited(policy.Id, AuditObject.Policies));
            policy.VisibleToClient = true;
            _service.UpdatePoliciesDocument(policy, _user.Id);
            Assert.True(_service.GetPoliciesDocumentsByCategory(FileCategory.SIGIDocuments).Single(p => p.Id == policy.Id).VisibleToClient);
            _service.DeletePoliciesDocument(policy);
            Assert.False(Stored(policy));
            Assert.DoesNotContain(_service.GetPoliciesDocumentsByCategory(FileCategory.SIGIDocuments), p => p.Id == policy.Id);

            var hazard = new HazardDocument { HazardReportId = _hazardId, FileName = "step " + _tag + ".jpg" };
            var expense = new ExpenseDocument { ExpenseId = _expenseId, FileName = "docket.png" };
            var review = new ClientReviewDocument { ClientReviewId = _reviewId, FileName = "review " + _tag + ".pdf" };
            var slip = new HazardDocument { HazardReportId = _hazardId, FileName = "slip " + _tag + ".jpg" };
            hazard.Id = _service.AddHazardDocument(hazard, Bytes("hazard"), _user.Id);
            slip.Id = await _service.AddHazardDocumentAsync(slip, Bytes("slip"), _user.Id);
            expense.Id = _service.AddExpenseDocument(expense, Bytes("expense"), _user.FullName, _user.Id);
            review.Id = _service.AddClientReviewDocument(review, Bytes("review"), _user.Id);
            Assert.Equal(new[] { "hazard", "expense", "review", "slip" }, new[] { hazard.Id, expense.Id, review.Id, slip.Id }.Select(id => Encoding.UTF8.GetString(_service.DownloadFile(id))));
            Assert.True(Audited(review.Id, AuditObject.ClientReview));

            _service.DeleteDocuments(new List<Document> { hazard, expense, review, slip });
            Assert.False(Stored(hazard) || Stored(expense) || Stored(review) || Stored(slip));
        }
    }
}
