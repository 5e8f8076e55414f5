using System;
using System.Linq;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class VisitorLogServiceTests
    {
        public VisitorLogServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        [Fact]
        public void ListsVisitorsInOutAndBySignOutRange()
        {
            int coordinatorId;
            using (var db = TestDatabase.Create())
            {
                var coordinator = new UserEntity { UserId = "VLC", FirstName = "Coord", Role = new RoleEntity { Value = "VL" } };
                db.Users.Add(coordinator);
                db.SaveChanges();
                coordinatorId = coordinator.Id;
            }
            var service = new VisitorLogService();
            var day = new DateTime(2031, 3, 4);
            var inId = service.UpdateUser(new VisitorLogUser { FullName = "Ina", CoordinatorId = coordinatorId, SignIn = day.AddHours(9) }, 0);
            var visitor = new VisitorLogUser { FullName = "Otto", CoordinatorId = coordinatorId, SignIn = day.AddHours(8) };
            visitor.Id = service.UpdateUser(visitor, 0);
            visitor.SignOut = day.AddHours(12);
            Assert.Equal(visitor.Id, service.UpdateUser(visitor, 0));

            Assert.Contains(service.GetSignedInUsers(), v => v.Id == inId);
            Assert.DoesNotContain(service.GetSignedInUsers(), v => v.Id == visitor.Id);
            Assert.Contains(service.GetSignedOutUsers(), v => v.Id == visitor.Id);
            Assert.Equal(2, service.GetUsers().Count(v => v.CoordinatorId == coordinatorId));
            var found = service.GetUsersById(visitor.Id);
            Assert.Equal("Otto", found.FullName);
            Assert.Equal("Coord", found.Coordinator.FirstName);
            // Both ends of the range count, and only SignOut is compared.
            Assert.Equal(visitor.Id, service.GetUsersByDateRange(day.AddHours(12), day.AddHours(12)).Single().Id);
            Assert.Empty(service.GetUsersByDateRange(day, day.AddHours(11)));
        }
    }
}
