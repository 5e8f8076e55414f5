using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.General;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class AsyncFormsServiceTests
    {
        private readonly AsyncFormsService service = new AsyncFormsService();

        public AsyncFormsServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        private static List<UploadDocument> Uploads(params string[] names) =>
            names.Select(n => new UploadDocument { FileName = n, FileData = new byte[] { 1, 2, (byte)n.Length }, Category = FileCategory.Claim }).ToList();

        /// <summary>
        /// The stored document rows of the given kind, with whether each one's file is on disk.
        /// </summary>
        private static List<(T Row, bool OnDisk)> Stored<T>(Func<T, bool> belongs) where T : DocumentEntity
        {
            using (var db = TestDatabase.Create())
                return db.Documents.OfType<T>().ToList().Where(belongs).Select(d => (d, File.Exists(Path.Combine(d.FilePath, d.FileName)))).ToList();
        }

        [Fact]
        public async Task HazardReportFormStoresAndDeletesItsDocuments()
        {
            var p = FormsServiceTests.People("AH");
            var form = new HazardReportForm { UserId = p.Staff, FullName = Guid.NewGuid().ToString(), HazardNotes = "Loose step" };
            var uploads = Uploads("step.jpg", "step.jpg");
            uploads.Add(new UploadDocument { FileName = "empty.jpg", FileData = new byte[0] });
            var result = await service.UpdateHazardReportFormAsync(form, uploads, null, p.Staff);
            Assert.True(result.Success, result.DebugInfo);
            var id = result.SavedFormId.Value;
            var stored = Stored<HazardDocumentEntity>(d => d.HazardReportId == id);
            Assert.Equal(new[] { "step(1).jpg", "step.jpg" }, stored.Select(d => d.Row.FileName).OrderBy(n => n));
            Assert.All(stored, d => Assert.True(d.OnDisk));

            var saved = await service.GetHazardReportFormByIdAsync(id);
            var deleted = saved.Documents.Where(d => d.FileName == "step.jpg").ToList();
            saved.HazardNotes = "Fixed";
            result = await service.UpdateHazardReportFormAsync(saved, null, deleted, p.Coordinator);
            Assert.Equal(id, result.SavedFormId);
            Assert.Equal("step(1).jpg", (await service.GetHazardReportFormByIdAsync(id)).Documents.Single().FileName);
            Assert.False(File.Exists(Path.Combine(deleted[0].FilePath, deleted[0].FileName)));
            Assert.Equal("Fixed", (await service.GetHazardReportFormByIdAsync(id)).HazardNotes);

            // A form that can't be saved stores no document and says why.
            result = await service.UpdateHazardReportFormAsync(new HazardReportForm { UserId = -1 }, Uploads("lost.jpg"), null, p.Staff);
            Assert.False(result.Success);
            Assert.Null(result.SavedFormId);
            Assert.NotNull(result.Message);
            Assert.Empty(Stored<HazardDocumentEntity>(d => d.FileName == "lost.jpg"));

            // A document that can't be stored leaves the form unsaved too.
            var uploadsWithUnnamed = Uploads("floor.jpg");
            uploadsWithUnnamed.Add(new UploadDocument { FileData = new byte[] { 1 } });
            result = await service.UpdateHazardReportFormAsync(new HazardReportForm { UserId = p.Staff, HazardNotes = "Wet floor " + form.FullName }, uploadsWithUnnamed, null, p.Staff);
            Assert.False(result.Success);
            Assert.Null(result.SavedFormId);
            using (var db = TestDatabase.Create())
                Assert.False(db.Forms.OfType<HazardReportFormEntity>().Any(f => f.HazardNotes == "Wet floor " + form.FullName));
        }

        [Fact]
        public async Task ExpenseStoresAndDeletesItsDocuments()
        {
            var p = FormsServiceTests.People("AE");
            var expense = new Expense { UserId = p.Staff, Amount = 12, Status = ExpenseStatus.Pending, DateCreated = DateTime.Now, User = new User { FirstName = "AE", LastName = "Staff" } };
            expense.Id = await service.UpdateExpenseFormAsync(expense, Uploads("receipt.pdf"), null, p.Staff);
            var document = (await service.GetExpenseFormByIdAsync(expense.Id)).Documents.Single();
            Assert.Equal(FileCategory.Claim, document.FileCategory);
            Assert.Equal(Uploads("receipt.pdf").Single().FileData, await new DocumentService().DownloadFileAsync(document.Id));

            expense.Description = "Taxi";
            Assert.Equal(expense.Id, await service.UpdateExpenseFormAsync(expense, null, new List<ExpenseDocument> { document }, p.Staff));
            var saved = await service.GetExpenseFormByIdAsync(expense.Id);
            Assert.Equal("Taxi", saved.Description);
            Assert.Empty(saved.Documents);
            Assert.False(File.Exists(Path.Combine(document.FilePath, document.FileName)));
        }

        [Fact]
        public async Task StaffReviewsAndServiceClaimsStoreAndDeleteTheirDocuments()
        {
            var p = FormsServiceTests.People("AR");
            var review = new StaffReview { UserId = p.Staff, FullName = Guid.NewGuid().ToString(), ReviewType = StaffReviewType.Probation30, ReviewDate = new DateTime(2026, 3, 6) };
            review.Id = await service.UpdateStaffReviewAsync(review, Uploads("review.docx"), null, p.Coordinator);
            var first = Stored<StaffReviewDocumentEntity>(d => d.StaffReviewId == review.Id).Single();
            Assert.True(first.OnDisk);
            review.CompletedDate = new DateTime(2026, 3, 7);
            await service.UpdateStaffReviewAsync(review, Uploads("signed.docx"), new List<StaffReviewDocument> { new StaffReviewDocument { Id = first.Row.Id } }, p.Coordinator);
            Assert.Equal("signed.docx", Stored<StaffReviewDocumentEntity>(d => d.StaffReviewId == review.Id).Single().Row.FileName);
            Assert.False(File.Exists(Path.Combine(first.Row.FilePath, first.Row.FileName)));
            using (var db = TestDatabase.Create())
                Assert.Equal(new DateTime(2026, 3, 7), db.StaffReviews.Find(review.Id).CompletedDate);

            int serviceDocument;
            using (var db = TestDatabase.Create())
            {
                var line = db.ServiceLines.Add(new ServiceLineEntity
                {
                    UserId = p.Client, Start = new DateTime(2026, 1, 1), End = new DateTime(2026, 12, 31),
                    ServiceType = new ServiceTypeEntity { PayrollCode = new PayrollCodeEntity { Name = "AR" } }, NASC = new NASCEntity { Funder = new FunderEntity { Name = "AR" } }
                });
                var document = db.ServiceDocuments.Add(new ServiceDocumentEntity { ServiceLine = line, StartDate = new DateTime(2026, 1, 1), EndDate = new DateTime(2026, 12, 31), ReceiveDate = new DateTime(2026, 1, 1) });
                db.SaveChanges();
                serviceDocument = document.Id;
            }
            var claim = new ServiceClaim { ServiceDocumentId = serviceDocument, ClientId = p.Client, ClientName = Guid.NewGuid().ToString(), Amount = 120, Notes = "March", CreatedById = p.Coordinator };
            claim.Id = await service.UpdateServiceClaimWithDocumentsAsync(claim, Uploads("invoice.pdf"), null, p.Coordinator, null);
            var invoice = Stored<ServiceClaimDocumentEntity>(d => d.ServiceClaimId == claim.Id).Single();
            Assert.True(invoice.OnDisk);
            using (var db = TestDatabase.Create())
                Assert.Equal(DateTime.Today, db.ServiceClaims.Find(claim.Id).Date.Date);
            claim.Notes = "March, checked";
            await service.UpdateServiceClaimWithDocumentsAsync(claim, null, new List<ServiceClaimDocument> { new ServiceClaimDocument { Id = invoice.Row.Id } }, p.Coordinator, null);
            Assert.Empty(Stored<ServiceClaimDocumentEntity>(d => d.ServiceClaimId == claim.Id));
            using (var db = TestDatabase.Create())
            {
                Assert.Equal("March, checked", db.ServiceClaims.Find(claim.Id).Notes);
                Assert.Equal("March, checked", db.AuditEdits.Single(e => e.Audit.ObjectId == claim.Id && e.Audit.UserId == p.Coordinator && e.PropertyName == "Notes").NewValue);
            }
        }

        [Fact]
        public async Task OtherFormListsHoldTheirForms()
        {
            var p = FormsServiceTests.People("AO");
            var made = new List<FormsEntity>
            {
                new SupportWorkerNominationFormEntity { SupportWorkerName = "AO Staff" }, new ChangeOfDetailsFormEntity { WhatHasChanged = "AO phone" },
                new InductionInfoFormEntity { EmployeeCode = "AO1" }, new HopCardRequestFormEntity(), new BasicSkillsQuizFormEntity(), new ExitInterviewFormEntity { FullName = "AO Staff" }
            };
            using (var db = TestDatabase.Create())
            {
                made.ForEach(f => { f.UserId = p.Staff; f.DateCreated = DateTime.Now; db.Forms.Add(f); });
                db.SaveChanges();
            }
            Forms Find<T>(IEnumerable<T> list, int index) where T : Forms => list.Single(f => f.Id == made[index].Id);
            Assert.Equal("AO Staff", ((SupportWorkerNominationForm)Find(await service.GetAllSupportWorkerNominationFormsAsync(), 0)).SupportWorkerName);
            Assert.Equal("AO phone", ((ChangeOfDetailsForm)Find(await service.GetAllChangeOfDetailsFormsAsync(), 1)).WhatHasChanged);
            Assert.Equal("AO1", ((InductionInfoForm)Find(await service.GetAllInductionInfoFormsAsync(), 2)).EmployeeCode);
            Assert.Equal("AO Coordinator", Find(await service.GetAllHopCardRequestFormsAsync(), 3).Supervisor);
            Assert.Equal("AO Staff", Find(await service.GetAllBasicSkillsQuizFormsAsync(), 4).FullName);
            Assert.Equal(p.Staff, Find(await service.GetAllExitInterviewFormsAsync(), 5).UserId);
        }
    }
}
