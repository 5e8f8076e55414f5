/*
 * Finds clients who hold at least one current referral with a recorded risk on an accepted service
 * document, and returns them as User contract objects. A first query loads one row per current
 * referral: the owning user id, plus a flag per risk category computed from that referral's
 * accepted documents. A second query loads users whose role includes the client flag and who have
 * a current referral. The two results are joined in memory, keeping a user only when one of their
 * referral rows has a true flag, and the kept users are mapped before the context closes.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Entity.Items.Settings;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.MobileSetting;
using Raldalio.Shared.Enums.Reports;
using Raldalio.Shared.Enums.Risk;
using Raldalio.Shared.Enums.Roles;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.Settings;
using Raldalio.Shared.Enums.ShiftNotes;
using Raldalio.Shared.Enums.ShiftReport;
using Raldalio.Shared.Enums.User;
using Raldalio.Shared.Permissions;
using Raldalio.Utilities.Helpers;
using Raldalio.Utilities.Mapping;
using Raldalio.WCF.Contracts;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        #region Dashboard

        // Risk alert users
        public List<User> GetRiskAlertUsers()
        {
            // The context is disposed when the block ends, so both queries and the mapping run
            // inside it.
            using (var context = new RaldalioDevDB())
            {
                // A flag is true when any risk on any accepted document of the referral falls in
                // its category; with no accepted documents, all eight flags are false. Only the OR
                // of the flags is used later, so a row counts exactly when the referral has a risk
                // in one of these eight categories. ToList runs the query here.
                var risksByUserId = context.Referrals
                    .Where(r => r.Status == Shared.Enums.Service.ServiceRelationshipStatus.Current)
                    .Select(r => new
                    {
                        UserId = r.ParentId,
                        PhysicalHealthRisks = r.ServiceDocuments.Where(d => d.Status == Shared.Enums.Service.ServiceAgreementStatus.Accepted).SelectMany(d => d.Risks).Any(x => x.RiskCategory == FSOS.PhysicalHealth),
                        DailyLivingRisks = r.ServiceDocuments.Where(d => d.Status == Shared.Enums.Service.ServiceAgreementStatus.Accepted).SelectMany(d => d.Risks).Any(x => x.RiskCategory == FSOS.DailyLiving),
                        CommunitySocialRisks = r.ServiceDocuments.Where(d => d.Status == Shared.Enums.Service.ServiceAgreementStatus.Accepted).SelectMany(d => d.Risks).Any(x => x.RiskCategory == FSOS.PersonalityCognitive),
                        ChoiceControlRisks = r.ServiceDocuments.Where(d => d.Status == Shared.Enums.Service.ServiceAgreementStatus.Accepted).SelectMany(d => d.Risks).Any(x => x.RiskCategory == FSOS.SelfCare),
                        EmotionalBehaviourRisks = r.ServiceDocuments.Where(d => d.Status == Shared.Enums.Service.ServiceAgreementStatus.Accepted).SelectMany(d => d.Risks).Any(x => x.RiskCategory == FSOS.SexualityBehaviour),
                        CulturalRelationshipsRisks = r.ServiceDocuments.Where(d => d.Status == Shared.Enums.Service.ServiceAgreementStatus.Accepted).SelectMany(d => d.Risks).Any(x => x.RiskCategory == FSOS.CulturalConnections),
                        EmploymentRisks = r.ServiceDocuments.Where(d => d.Status == Shared.Enums.Service.ServiceAgreementStatus.Accepted).SelectMany(d => d.Risks).Any(x => x.RiskCategory == FSOS.Employment),
                        LivingSituationRisks = r.ServiceDocuments.Where(d => d.Status == Shared.Enums.Service.ServiceAgreementStatus.Accepted).SelectMany(d => d.Risks).Any(x => x.RiskCategory == FSOS.LivingSituation)
                    }).ToList();
                // The role check tests one bit: if Client were 4, a RoleType of 6 gives 6 & 4 = 4
                // and is kept, while 2 gives 0 and is dropped. Include loads Role with the users.
                // The ToList before Select moves the risk test into memory, where each user scans
                // the whole referral list.
                var output = context.Users.Where(x => ((int)x.Role.RoleType & (int)UserRoleType.Client) > 0 && x.Referrals.Any(r => r.Status == Shared.Enums.Service.ServiceRelationshipStatus.Current))
                    .Include(x => x.Role)
                    .ToList()
                    .Select(u =>
                {
                    // If no referral row of the user holds a risk, userRisks is null.
                    var userRisks = risksByUserId.FirstOrDefault(x => x.UserId == u.Id && (x.ChoiceControlRisks || x.CommunitySocialRisks || x.CulturalRelationshipsRisks
                        || x.DailyLivingRisks || x.EmotionalBehaviourRisks || x.EmploymentRisks || x.LivingSituationRisks || x.PhysicalHealthRisks));
                    // FirstOrDefault already demanded a true flag, so this test passes exactly
                    // when userRisks is not null. Each ?. comparison gives false for a null row
                    // instead of throwing.
                    if (userRisks?.ChoiceControlRisks == true || userRisks?.CommunitySocialRisks == true || userRisks?.CulturalRelationshipsRisks == true
                        || userRisks?.DailyLivingRisks == true || userRisks?.EmotionalBehaviourRisks == true || userRisks?.EmploymentRisks == true
                        || userRisks?.LivingSituationRisks == true || userRisks?.PhysicalHealthRisks == true)
                        return u;
                    else
                        return null;
                }).Where(x => x != null).ToList();
                // Null entries were removed above, so only users with a risk row reach the
                // conversion to the returned List<User>.
                return SimpleMapper.ListFrom<User, UserEntity>(output);
            }
        }

        #endregion
    }
}
