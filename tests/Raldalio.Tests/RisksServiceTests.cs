using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.NeedsAndRisk;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class RisksServiceTests
    {
        public RisksServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        static MyLife NewLife(int user, string tag)
        {
            return new MyLife
            {
                UserId = user,
                ChoiceControlDomain = new ChoiceControlDomain { UserId = user, Outcomes = tag + " choice" },
                CommunitySocialDomain = new CommunitySocialDomain { UserId = user, Outcomes = tag + " community", communityParticipation = true },
                CulturalRelationshipsDomain = new CulturalRelationshipsDomain { UserId = user, Outcomes = tag + " culture" },
                DailyLivingDomain = new DailyLivingDomain { UserId = user, Outcomes = tag + " daily" },
                EmotionalBehaviourWellbeingDomain = new EmotionalBehaviourWellbeingDomain { UserId = user, Outcomes = tag + " wellbeing" },
                EmploymentDomain = new EmploymentDomain { UserId = user, Outcomes = tag + " work", CurrentlyWorking = true },
                LivingSituationDomain = new LivingSituationDomain { UserId = user, Outcomes = tag + " home" },
                PhysicalHealthDomain = new PhysicalHealthDomain { UserId = user, Outcomes = tag + " health" }
            };
        }

        [Fact]
        public void PlanIsSavedWithItsEightDomains()
        {
            var staff = HazardAssessmentServiceTests.NewUser("RI1S");
            var client = HazardAssessmentServiceTests.NewUser("RI1C");
            var service = new RisksService();
            Assert.Null(service.GetMyLifeByUserId(client));
            service.UpdateMyLife(NewLife(client, "RI1"), staff);

            var life = service.GetMyLifeByUserId(client);
            Assert.Equal(new[] { "RI1 choice", "RI1 community", "RI1 culture", "RI1 daily", "RI1 wellbeing", "RI1 work", "RI1 home", "RI1 health" },
                new[] { life.ChoiceControlDomain.Outcomes, life.CommunitySocialDomain.Outcomes, life.CulturalRelationshipsDomain.Outcomes, life.DailyLivingDomain.Outcomes,
                    life.EmotionalBehaviourWellbeingDomain.Outcomes, life.EmploymentDomain.Outcomes, life.LivingSituationDomain.Outcomes, life.PhysicalHealthDomain.Outcomes });
            Assert.True(life.CommunitySocialDomain.communityParticipation);
            Assert.True(life.EmploymentDomain.CurrentlyWorking);
            Assert.Empty(life.PhysicalHealthDomain.Items);
        }

        [Fact]
        public void EachDomainIsReplacedAndKeepsItsItems()
        {
            var staff = HazardAssessmentServiceTests.NewUser("RI2S");
            var client = HazardAssessmentServiceTests.NewUser("RI2C");
            var service = new RisksService();
            var life = NewLife(client, "RI2");
            service.UpdateMyLife(life, staff);
            life.ChoiceControlDomain.CreateItems();
            service.UpdateChoiceControlDomainItem(life.ChoiceControlDomain.Items.Single(), staff);

            var v2 = NewLife(client, "v2");
            service.UpdateChoiceControlDomain(v2.ChoiceControlDomain, staff);
            service.UpdateCommunitySocialDomain(v2.CommunitySocialDomain, staff);
            service.UpdateCulturalRelationshipsDomain(v2.CulturalRelationshipsDomain, staff);
            service.UpdateDailyLivingDomain(v2.DailyLivingDomain, staff);
            service.UpdateEmotionalBehaviourWellbeingDomain(v2.EmotionalBehaviourWellbeingDomain, staff);
            service.UpdateEmploymentDomain(v2.EmploymentDomain, staff);
            service.UpdateLivingSituationDomain(v2.LivingSituationDomain, staff);
            service.UpdatePhysicalHealthDomain(v2.PhysicalHealthDomain, staff);

            Assert.Equal(new[] { "v2 choice", "v2 community", "v2 culture", "v2 daily", "v2 wellbeing", "v2 work", "v2 home", "v2 health" },
                new[] { service.GetChoiceControlDomain(client).Outcomes, service.GetCommunitySocialDomain(client).Outcomes, service.GetCulturalRelationshipsDomain(client).Outcomes,
                    service.GetDailyLivingDomain(client).Outcomes, service.GetEmotionalBehaviourWellbeingDomain(client).Outcomes, service.GetEmploymentDomain(client).Outcomes,
                    service.GetLivingSituationDomain(client).Outcomes, service.GetPhysicalHealthDomain(client).Outcomes });
            Assert.Single(service.GetChoiceControlDomain(client).Items);
        }

        [Fact]
        public void ItemsOfEveryDomainCarryTheirRisksAndNeeds()
        {
            var staff = HazardAssessmentServiceTests.NewUser("RI3S");
            var client = HazardAssessmentServiceTests.NewUser("RI3C");
            var service = new RisksService();
            var life = NewLife(client, "RI3");
            service.UpdateMyLife(life, staff);
            life.ChoiceControlDomain.CreateItems();
            life.CommunitySocialDomain.CreateItems();
            life.CulturalRelationshipsDomain.CreateItems();
            life.DailyLivingDomain.CreateItems();
            life.EmotionalBehaviourWellbeingDomain.CreateItems();
            life.EmploymentDomain.CreateItems();
            life.LivingSituationDomain.CreateItems();
            life.PhysicalHealthDomain.CreateItems();
            life.PhysicalHealthDomain.Items.Single().Background = "Diabetic";
            var ids = new[]
            {
                service.UpdateChoiceControlDomainItem(life.ChoiceControlDomain.Items.Single(), staff),
                service.UpdateCommunitySocialDomainItem(life.CommunitySocialDomain.Items.Single(), staff),
                service.UpdateCulturalRelationshipsDomainItem(life.CulturalRelationshipsDomain.Items.Single(), staff),
                service.UpdateDailyLivingDomainItem(life.DailyLivingDomain.Items.Single(), staff),
                service.UpdateEmotionalBehaviourItem(life.EmotionalBehaviourWellbeingDomain.Items.Single(), staff),
                service.UpdateEmploymentDomainItem(life.EmploymentDomain.Items.Single(), staff),
                service.UpdateLivingSituationDomainItem(life.LivingSituationDomain.Items.Single(), staff),
                service.UpdatePhysicalHealthDomainItem(life.PhysicalHealthDomain.Items.Single(), staff)
            };
            var risk = service.UpdateDomainRisk(new DomainRisk { DomainItemId = ids[7], WhatIsTheRisk = "Hypo" }, staff);
            Assert.Equal(risk, service.UpdateDomainRisk(new DomainRisk { Id = risk, DomainItemId = ids[7], WhatIsTheRisk = "Low sugar" }, staff));
            service.UpdateDomainSupportNeeds(new DomainSupportNeeds { DomainItemId = ids[0], Value = "Planning", HourRequired = 1.5f }, staff);

            var read = service.GetMyLifeByUserId(client);
            var items = new DomainItem[]
            {
                read.ChoiceControlDomain.Items.Single(), read.CommunitySocialDomain.Items.Single(), read.CulturalRelationshipsDomain.Items.Single(),
                read.DailyLivingDomain.Items.Single(), read.EmotionalBehaviourWellbeingDomain.Items.Single(), read.EmploymentDomain.Items.Single(),
                read.LivingSituationDomain.Items.Single(), read.PhysicalHealthDomain.Items.Single()
            };
            Assert.Equal(ids, items.Select(i => i.Id));
            Assert.Equal("Diabetic", items[7].Background);
            Assert.Equal("Low sugar", items[7].Risks.Single().WhatIsTheRisk);
            Assert.Equal(1.5f, items[0].SupportNeeds.Single().HourRequired);
            Assert.All(items.Skip(1).Take(6), i => Assert.Empty(i.Risks.Concat<object>(i.SupportNeeds)));
            Assert.Equal(CulturalAndRelationshipsType.Maori, read.CulturalRelationshipsDomain.Items.Single().Type);
            // The plan travels to the client whole, item types included.
            new DataContractSerializer(typeof(MyLife)).WriteObject(new MemoryStream(), read);
        }
    }
}
