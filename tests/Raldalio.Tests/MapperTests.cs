using System;
using System.Linq;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Service;
using Xunit;

namespace Raldalio.Tests
{
    public class MapperTests
    {
        [Fact]
        public void UserWithRoleLoginAddressAndServiceLineRoundTrips()
        {
            var role = new RoleEntity
            {
                Id = 4, Value = "Coordinator", RoleType = RoleType.Coordinator, Rank = 3,
                AdministrationPermissions = new AdministrationPermissionsEntity { Id = 4, ViewPayroll = true, LockPayroll = true },
                GeneralPermissions = new GeneralPermissionsEntity { Id = 4 }
            };
            var line = new ServiceLineEntity
            {
                Id = 9, UserId = 7, Start = new DateTime(2026, 1, 1), End = new DateTime(2026, 12, 31),
                ServiceType = new ServiceTypeEntity { Id = 2 }, ServiceTypeId = 2
            };
            line.ServiceDocuments.Add(new ServiceDocumentEntity { Id = 1, DocumentType = DocumentType.Funding, StartDate = new DateTime(2026, 1, 1), EndDate = new DateTime(2026, 6, 30), ReceiveDate = new DateTime(2025, 12, 1), AnnualAllocation = 1000 });
            line.ServiceDocuments.Add(new ServiceDocumentEntity { Id = 2, DocumentType = DocumentType.Funding, StartDate = new DateTime(2026, 1, 1), EndDate = new DateTime(2026, 12, 31), ReceiveDate = new DateTime(2026, 2, 1), AnnualAllocation = 500 });
            line.ServiceDocuments.Add(new ServiceDocumentEntity { Id = 3, DocumentType = DocumentType.Exit, StartDate = new DateTime(2026, 3, 1), EndDate = new DateTime(2026, 3, 1), ReceiveDate = new DateTime(2026, 3, 1) });
            var entity = new UserEntity
            {
                Id = 7, UserId = "C007", FirstName = "Ana", LastName = "Tui", AlsoKnownAs = "Ana T", RoleId = 4, Role = role,
                Login = new LoginEntity { LoginId = 7, Username = "ana", Pin = 1234, PCVersion = "1.2" },
                Address = new AddressEntity { UserId = 7, Street = "1 Main St", City = "Nelson" }
            };
            entity.ServiceLines.Add(line);

            var user = entity.MapUser(mapServiceLines: true);

            Assert.Equal("Ana T", user.LegalName);
            Assert.Equal(RoleType.Coordinator, user.Role.RoleType);
            Assert.Equal(3, user.Role.Rank);
            Assert.True(user.Role.AdministrationPermissions.LockPayroll);
            Assert.Equal("ana", user.Login.Username);
            Assert.Equal(1234, user.Login.Pin);
            Assert.Equal("Nelson", user.Address.City);
            var mappedLine = user.ServiceLines.Single();
            Assert.Equal(3, mappedLine.Documents.Count);
            // On 1 March the later-received funding document is in force; the exit document never is.
            Assert.Equal(2, mappedLine.GetCurrentServiceDocument(new DateTime(2026, 3, 1)).Id);
            Assert.Equal(1500, mappedLine.GetRemainingFunding());
            Assert.True(mappedLine.InActiveDate(new DateTime(2026, 7, 1)));
            Assert.False(mappedLine.InActiveDate(new DateTime(2027, 1, 1)));

            var back = user.MapUser();
            Assert.Equal("Ana T", back.AlsoKnownAs);
            Assert.Equal(4, back.RoleId);
            Assert.Equal("ana", back.Login.Username);
            Assert.Equal("1 Main St", back.Address.Street);
        }
    }
}
