/*
 * Handles taxi companies, profile "about me" records and team lookup, each call opening its own
 * database context from DbContextFactory and converting between item types and entities through
 * Mapper. Writes go to AuditTrail together with before and after snapshots. UpdateTaxiCompany
 * inserts or updates depending on the mapped Id. The read methods eagerly load or materialize rows
 * before mapping.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums;
using Raldalio.Shared.Enums.General;
using Raldalio.WCF.Contracts;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {

        public int UpdateTaxiCompany(Raldalio.Entity.Items.TaxiCompany taxi, int auditUserId)
        {
            // Mapping happens first because the mapped entity's Id decides between insert and
            // update.
            var taxiCompanyEntity = Mapper.MapTaxiCompany(taxi);
            using (var db = DbContextFactory.Create())
            {
                // Id 0 marks a new company; the Id is read after SaveChanges so the audit and the
                // return value use the stored key.
                if (taxiCompanyEntity.Id == 0)
                {
                    db.TaxiCompany.Add(taxiCompanyEntity);
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, taxiCompanyEntity.Id, AuditObject.TaxiCompany, AuditType.Insert);
                }
                else
                {
                    // AsNoTracking keeps this snapshot out of the context, so attaching the mapped
                    // entity with the same key as Modified does not clash with a tracked copy.
                    var oldTaxiCompanyEntity = db.TaxiCompany.AsNoTracking().SingleOrDefault(p => p.Id == taxiCompanyEntity.Id).Clone();
                    // Modified state writes every mapped property, so fields missing from the
                    // incoming item overwrite stored values.
                    db.Entry(taxiCompanyEntity).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, taxiCompanyEntity.Id, AuditObject.TaxiCompany, AuditType.Update, oldTaxiCompanyEntity, taxiCompanyEntity);
                }
            }

            return taxiCompanyEntity.Id;
        }

        public List<TaxiCompany> GetAllTaxiCompanies()
        {
            var result = new List<TaxiCompany>();
            using (var db = DbContextFactory.Create())
            {
                var TaxiCompanyEntityList = db.TaxiCompany;

                if (TaxiCompanyEntityList != null)
                    result = TaxiCompanyEntityList.ToList().Select(p =>
                    {
                        return Mapper.MapTaxiCompany(p);

                    }).ToList();
            }
            return result;
        }

        public void UpdateAboutMe(AboutMe item, int auditUserId)
        {

            using (RaldalioDevDB db = DbContextFactory.Create())
            {

                // FirstOrDefault gives null when the user has no record yet, and the audit's old
                // value is then null.
                var aboutMeEntity = db.AboutMe.Include(p => p.User).Where(p => p.UserId == item.UserId).FirstOrDefault();

                if (aboutMeEntity != null)
                {
                    db.Entry(aboutMeEntity).State = System.Data.Entity.EntityState.Modified;
                }
                if (aboutMeEntity != null)
                {
                    // Deleted replaces the Modified state set just above, so the existing row is
                    // removed and a freshly mapped one is added in its place.
                    db.Entry(aboutMeEntity).State = System.Data.Entity.EntityState.Deleted;
                }
                if (item != null)
                {
                    db.AboutMe.Add(Mapper.MapAboutMe(item));
                }

                // The audit is recorded before SaveChanges and receives a separately mapped copy
                // of the new values.
                AuditTrail.Audit(db, auditUserId, null, null, item.UserId, AuditObject.Profile, AuditType.Update, aboutMeEntity?.Clone(), Mapper.MapAboutMe(item));
                db.SaveChanges();
            }
        }

        public Raldalio.Entity.Items.Team GetTeamByLeaderId(int userId)
        {
            var result = new Raldalio.Entity.Items.Team();
            using(var db=DbContextFactory.Create())
            {
                // The initial empty Team is always replaced here. Whatever MapTeam returns for
                // null becomes the result when the user leads no team.
                result = Mapper.MapTeam(db.Teams.Include(p => p.Users)
                    .Include(p=> p.Users.Select(u => u.Role))
                    .Include(p => p.Users.Select(u => u.Address))
                    .Include(p => p.Users.Select(u => u.Profile))
                    .Include(p=> p.Leader.Role)
                    .Include(p => p.Leader.Address)
                    .Include(p => p.Leader.Profile)
                    .Include(p=> p.ChildTeams.Select(u=> u.Users))
                    .Include(p => p.Leader)
                    .Where(p=> p.LeaderId == userId).FirstOrDefault());
            }

                        return result;

        }

    }

}
