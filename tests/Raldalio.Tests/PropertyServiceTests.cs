using System;
using System.Linq;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.General;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class PropertyServiceTests
    {
        public PropertyServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        [Fact]
        public void EachKindIsRegisteredEditedAndListedByKindAndOwner()
        {
            var owner = HazardAssessmentServiceTests.NewUser("PR1");
            var service = new PropertyService();
            var car = service.UpdateCarProperty(new PropertyCar { Identifier = "PR1-CAR", OwnerId = owner, Type = PropertyType.Car, MakeModel = "Corolla", WoFExpiration = new DateTime(2027, 5, 1) }, owner);
            var key = service.UpdateKeyProperty(new PropertyKeys { Identifier = "PR1-KEY", OwnerId = owner, Type = PropertyType.Key }, owner);
            var hop = service.UpdateHopcardProperty(new PropertyHopCard { Identifier = "PR1-HOP", Type = PropertyType.HopCard }, owner);
            var desktop = service.UpdateDesktopProperty(new PropertyDesktop { Identifier = "PR1-DT", Type = PropertyType.Desktop }, owner);
            var laptop = service.UpdateLaptopProperty(new PropertyLaptop { Identifier = "PR1-LT", Type = PropertyType.Laptop, MakeModel = "X1" }, owner);
            var number = service.UpdateMoblieNumberProperty(new MoblieNumberProperty { Identifier = "PR1-021", Type = PropertyType.MoblieNumber }, owner);
            var mobile = service.UpdateMoblieProperty(new PropertyMobile { Identifier = "PR1-PH", OwnerId = owner, Type = PropertyType.Mobile, MobileNumberId = number, SerialNumber = "SN1" }, owner);
            var garage = service.UpdatePropertyService(new PropertyServices { Value = "PR1 Garage", PhoneNumber = "555" }, owner);
            Assert.Equal(car, service.UpdateCarProperty(new PropertyCar { Id = car, Identifier = "PR1-CAR", OwnerId = owner, Type = PropertyType.Car, MakeModel = "Yaris" }, owner));
            Assert.Equal(garage, service.UpdatePropertyService(new PropertyServices { Id = garage, Value = "PR1 Garage Ltd" }, owner));

            Assert.Equal("Yaris", service.GetAllCars().Single(p => p.Id == car).MakeModel);
            Assert.Equal(owner, service.GetAllKeys().Single(p => p.Id == key).Owner.Id);
            Assert.Contains(service.GetAllHopCards(), p => p.Id == hop);
            Assert.Contains(service.GetAllDesktops(), p => p.Id == desktop);
            Assert.Equal("X1", service.GetAllLaptops().Single(p => p.Id == laptop).MakeModel);
            Assert.Contains(service.GetAllMobileNumbers(), p => p.Id == number);
            Assert.Equal("PR1-021", service.GetAllMobiles().Single(p => p.Id == mobile).MoblieNumber.Identifier);
            Assert.Equal("PR1 Garage Ltd", service.GetAllPropertyServices().Single(p => p.Id == garage).Value);
            Assert.Equal(new[] { car, key, mobile }, service.GetAllPropertyByUserId(owner).Select(p => p.Id).OrderBy(i => i));
            Assert.Equal(7, service.GetAllProperty().Count(p => p.Identifier.StartsWith("PR1-")));
        }

        [Fact]
        public void HistoryIsKeptAndAnEditAlsoSavesTheProperty()
        {
            var staff = HazardAssessmentServiceTests.NewUser("PR2S");
            var client = HazardAssessmentServiceTests.NewUser("PR2C");
            var service = new PropertyService();
            var car = new PropertyCar { Identifier = "PR2-CAR", OwnerId = staff, Type = PropertyType.Car };
            car.Id = service.UpdateCarProperty(car, staff);
            var garage = service.UpdatePropertyService(new PropertyServices { Value = "PR2 Garage" }, staff);

            var history = new PropertyHistory { PropertyId = car.Id, UserId = client, ServiceId = garage, Note = "Out", IssueDate = new DateTime(2026, 12, 1) };
            // A new row saves the property it is given too.
            car.OwnerId = client;
            history.Id = service.UpdateHistoryProperty(history, staff, car);
            Assert.Equal(car.Id, service.GetAllPropertyByUserId(client).Single().Id);
            history.Note = "Back";
            history.ReturnDate = new DateTime(2026, 12, 3);
            car.MakeModel = "Yaris";
            Assert.Equal(history.Id, service.UpdateHistoryProperty(history, staff, car));
            Assert.Equal("Yaris", service.GetAllCars().Single(p => p.Id == car.Id).MakeModel);

            var saved = service.GetAllPropertyByUserId(client).Single();
            Assert.Equal(car.Id, saved.Id);
            var row = saved.History.Single();
            Assert.Equal("Back", row.Note);
            Assert.Equal(new DateTime(2026, 12, 3), row.ReturnDate);
            Assert.Equal("PR2C", row.User.UserId);
            Assert.Equal("PR2 Garage", row.Service.Value);
        }
    }
}
