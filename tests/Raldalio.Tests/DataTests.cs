using System;
using System.Data.Entity;
using System.Linq;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Xunit;

namespace Raldalio.Tests
{
    public class DataTests
    {
        [Fact]
        public void SavesAndQueriesUsersAppointmentsAndForms()
        {
            int clientId;
            using (var db = TestDatabase.Create())
            {
                var role = new RoleEntity { Value = "Client", RoleType = RoleType.Client, Rank = 1 };
                var type = new AppointmentTypeEntity { Value = "Support", Type = SubAppointmentType.Support, AppointmentColor = new AppointmentColorEntity { Name = "Blue" }, PayrollCode = new PayrollCodeEntity { Name = "ORD" } };
                for (var i = 1; i <= 3; i++)
                {
                    var user = new UserEntity
                    {
                        UserId = "DT" + i, FirstName = "Data" + i, LastName = i == 2 ? "Kowhai" : "Rata", Role = role,
                        Login = new LoginEntity { Username = "data" + i, Password = "x" },
                        Address = new AddressEntity { Street = i + " Data St", City = "Nelson" }
                    };
                    db.Users.Add(user);
                    db.Appointments.Add(new AppointmentEntity
                    {
                        Client = user, AppointmentType = type, Status = AppointmentStatus.New,
                        Start = new DateTime(2026, 5, i, 9, 0, 0), End = new DateTime(2026, 5, i, 11, 0, 0),
                        OriginalOccurenceStart = DateTime.MinValue, OriginalOccerenceEnd = DateTime.MinValue
                    });
                    db.Forms.Add(new LeaveFormEntity { User = user, LeaveType = type, DateCreated = new DateTime(2026, 5, i), StartDate = new DateTime(2026, 6, i), EndDate = new DateTime(2026, 6, i), Note = "leave " + i });
                }
                db.SaveChanges();
                clientId = db.Users.Single(u => u.UserId == "DT2").Id;
            }

            using (var db = TestDatabase.Create())
            {
                var user = db.Users.Include(u => u.Login).Include(u => u.Address).Include(u => u.Role).Single(u => u.Id == clientId);
                Assert.Equal("data2", user.Login.Username);
                Assert.Equal("2 Data St", user.Address.Street);
                Assert.Equal(RoleType.Client, user.Role.RoleType);

                // Paged, ordered, filtered on a date and a string, joined through navigations.
                var page = db.Appointments
                    .Where(a => a.Start >= new DateTime(2026, 5, 1) && a.Client.Address.City.Contains("elso") && a.AppointmentType.Value == "Support")
                    .OrderByDescending(a => a.Start).Skip(1).Take(1)
                    .Select(a => new { a.Client.FirstName, a.Start }).ToList();
                Assert.Equal("Data2", page.Single().FirstName);

                var form = db.Forms.OfType<LeaveFormEntity>().Single(f => f.UserId == clientId);
                Assert.Equal("leave 2", form.Note);
                Assert.Equal(new DateTime(2026, 6, 2), form.StartDate);
            }
        }
    }
}
