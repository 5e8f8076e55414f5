using System;
using System.Linq;
using Raldalio.Shared.Enums.Service;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    [Collection("Service lines")]
    public class AsyncServiceManagerTests
    {
        private readonly AsyncServiceManager _service = new AsyncServiceManager();

        public AsyncServiceManagerTests()
        {
            TestDatabase.Create().Dispose();
        }

        [Fact]
        public void ReadsAUsersLines()
        {
            var coordinator = Lines.User();
            var client = Lines.User(coordinator);
            var type = Lines.Type();
            var line = Lines.Line(client, type.Id);
            var plan = Lines.Doc(line, DocumentType.Plan, DateTime.Today.AddDays(-30), DateTime.Today.AddYears(1));
            Lines.Doc(line, DocumentType.Service, DateTime.Today.AddDays(-20), DateTime.Today.AddYears(1));
            Lines.Claim(plan, client, DateTime.Today);

            // The same line as ServicesService.GetServiceLine gives.
            var one = _service.GetServiceLineAsync(line).Result;
            var sync = Lines.Service.GetServiceLine(line);
            Assert.Equal(new object[] { sync.ServiceType.Name, sync.User.FirstName, sync.Funding.CoordinationRate, sync.Documents.Count, sync.End },
                new object[] { one.ServiceType.Name, one.User.FirstName, one.Funding.CoordinationRate, one.Documents.Count, one.End });
            Assert.Null(_service.GetServiceLineAsync(-1).Result);

            // Documents and claims only as the flags ask; otherwise empty lists.
            int Claims(bool documents, bool claims) => _service.GetServiceLinesAsync(client, documents, claims).Result.Single().Documents.Sum(d => d.Claims.Count);
            Assert.Equal(2, _service.GetServiceLinesAsync(client, true, false).Result.Single().Documents.Count);
            Assert.Equal(new[] { 1, 0 }, new[] { Claims(true, true), Claims(true, false) });
            Assert.Empty(_service.GetServiceLinesAsync(client, false, true).Result.Single().Documents);

            var withDocuments = _service.GetServiceLinesWithDocumentsAsync(client).Result.Single();
            Assert.Equal(type.ProgramCode, withDocuments.ServiceType.ProgramCode);
            Assert.Single(withDocuments.Documents.Single(d => d.Id == plan).Claims);

            var overview = _service.GetServiceLinesOverviewAsync().Result.Single(l => l.Id == line);
            Assert.Equal(coordinator, overview.User.Coordinator.Id);
            Assert.Equal(type.Code, overview.ServiceType.Code);

            // The roster falls back to lines reached through appointments.
            var staff = Lines.User();
            Lines.Appointment(client, staff, line);
            Assert.Equal(line, _service.GetRosterServiceLinesAsync(staff).Result.Single().Id);
            Assert.Equal(line, _service.GetRosterServiceLinesAsync(client).Result.Single().Id);
        }

        [Fact]
        public void CountsTheDashboardAndListsPendingExits()
        {
            var exits = _service.GetProcessingExitsAsync().Result;
            var dashboard = Lines.Dashboard();
            Assert.Equal(1, _service.GetExpiringPlansAsync(dashboard.Coordinator).Result);
            Assert.Equal(1, _service.GetNoPlansAsync(dashboard.Coordinator).Result);
            Assert.Equal(1, _service.GetExpiredServicesAsync(dashboard.Coordinator).Result);
            Assert.Equal(exits + 1, _service.GetProcessingExitsAsync().Result);

            var pending = _service.GetPendingExitsAsync().Result.Single(l => l.Id == dashboard.Termination);
            Assert.Equal(dashboard.TerminationDoc, pending.Documents.Single().Id);
        }
    }
}
