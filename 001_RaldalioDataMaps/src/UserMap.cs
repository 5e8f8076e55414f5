/*
 * Configures how users are stored: the users table, the sizes of the name and UserId columns, and
 * the user's relationships. Collections become join tables for many-to-many links or foreign keys
 * on child rows. Single dependents share the user's key in one-to-one links, and several of them
 * are deleted along with their user.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class UserMap:EntityTypeConfiguration<UserEntity>
    {
        public UserMap()
        {
            ToTable("users");
            HasKey(p => p.Id);
            // Both name columns are non-Unicode strings of at most 30 characters.
            Property(p => p.FirstName).HasMaxLength(30).IsUnicode(false);
            Property(p => p.LastName).HasMaxLength(30).IsUnicode(false);
            // FullName gets no column, so it is never saved and can't be used in LINQ to Entities
            // queries.
            Ignore(p => p.FullName);
            // UserId is a required non-Unicode string of up to 10 characters, separate from the
            // key Id.
            Property(p => p.UserId).HasMaxLength(10).IsRequired().IsUnicode(false);
            // Every user needs one role through RoleId; WithMany() has no argument because roles
            // keep no list of users.
            HasRequired(p => p.Role).WithMany().HasForeignKey(p => p.RoleId);
            // House is optional, so HouseId must be nullable and stays empty for a user without a
            // house.
            HasOptional(p => p.House).WithMany().HasForeignKey(p => p.HouseId);
            // UserDisabilities is the join table: UserRefId holds the user's key and
            // DisabilityRefId holds the disability's key.
            HasMany(p => p.Disabilities).WithMany(p => p.Users).Map(p =>
                                                                        {
                                                                            p.MapLeftKey("UserRefId");
                                                                            p.MapRightKey("DisabilityRefId");
                                                                            p.ToTable("UserDisabilities");
                                                                        });
            // Users appear as Clients from the contractor side; UserContractors pairs UserId with
            // ContractorId.
            HasMany(p => p.Contractors).WithMany(p => p.Clients).Map(p =>
                                                                        {
                                                                            p.MapLeftKey("UserId");
                                                                            p.MapRightKey("ContractorId");
                                                                            p.ToTable("UserContractors");
                                                                        });
            // Ethnicities and languages use lowercase join tables whose user column is userid.
            HasMany(p => p.Ethnicities).WithMany(e =>e.UserList).Map( ep => 
                                         {
                ep.MapLeftKey("userid");
                ep.MapRightKey("ethnicityid");
                ep.ToTable("userethnicities");

            });

            HasMany(p => p.Languages).WithMany(e => e.UserList).Map(ep =>
                                                                       {
                ep.MapLeftKey("userid");
                ep.MapRightKey("languagesid");
                ep.ToTable("userlanguages");
            });

            // These child collections each carry a required UserId, so a child row can't exist
            // without its user.
            HasMany(p => p.ServiceLines).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            HasMany(p => p.Audits).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            HasMany(p => p.Forms).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            HasMany(p => p.Documents).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            HasMany(p => p.Notes).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            // Children and LSWChildren use optional foreign keys, so those rows may have no parent
            // or lead support worker.
            HasMany(p => p.Children).WithOptional(p => p.Parent).HasForeignKey(p=>p.ParentId);
            HasMany(p => p.Exits).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            // There is no foreign key property here: the Login row's primary key doubles as its
            // link to the user, and deleting the user deletes the login.
            HasOptional(p => p.Login).WithRequired(l => l.User).WillCascadeOnDelete(true);
            HasMany(p => p.NextOfKin).WithRequired(p => p.User).HasForeignKey(p=>p.UserId).WillCascadeOnDelete(true);
            HasMany(p => p.StaffReviews).WithRequired(p => p.User).HasForeignKey(p => p.UserId).WillCascadeOnDelete(true);
            HasMany(p => p.Routines).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            HasMany(p => p.Expenses).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            HasOptional(p => p.HumanResources).WithRequired(p => p.User).WillCascadeOnDelete(true);
            HasOptional(p => p.PrimaryDisability).WithRequired(p => p.User).WillCascadeOnDelete(true);
            HasMany(p => p.ActionPlans).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            HasMany(p => p.LSWChildren).WithOptional(p => p.LeadSupportWorker).HasForeignKey(p => p.LeadSupportWorkerId);
            // WithRequiredPrincipal makes the user the principal of a required one-to-one link.
            // The photo, profile and address rows take the user's key and are removed with it.
            HasRequired(p => p.PhotoId).WithRequiredPrincipal(p => p.User).WillCascadeOnDelete(true);
            HasOptional(p => p.NeedsAndRiskAssessment).WithRequired(p => p.User).WillCascadeOnDelete(true);
            HasOptional(p => p.Contractor).WithRequired(p => p.User).WillCascadeOnDelete(true);
            HasRequired(p => p.Profile).WithRequiredPrincipal(p => p.User).WillCascadeOnDelete(true);
            // AboutMe and HazardAssessment are one-to-one like the others, but they set no cascade
            // option here.
            HasOptional(p => p.AboutMe).WithRequired(p => p.User);
            HasRequired(p => p.Address).WithRequiredPrincipal(ad => ad.User).WillCascadeOnDelete(true);
            HasOptional(p => p.Training).WithRequired(ad => ad.User).WillCascadeOnDelete(true);

            HasMany(p => p.MyUsers).WithRequired(p => p.StaffUser).HasForeignKey(p => p.StaffUserId);
            HasMany(p => p.MyUsers).WithRequired(p => p.ClientUser).HasForeignKey(p => p.ClientUserId);
            HasOptional(p => p.MyLife).WithRequired(p => p.User).WillCascadeOnDelete(true);
            HasMany(p => p.ServiceAgreements).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            HasOptional(p => p.StaffTraining).WithRequired(p => p.User).WillCascadeOnDelete(true);
            HasOptional(p => p.HazardAssessment).WithRequired(p => p.User);
            HasMany(p => p.LeaveBalances).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            HasMany(p => p.Alerts).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
            HasMany(p => p.LeaveDates).WithRequired(p => p.User).HasForeignKey(p => p.UserId);
        }
    }

}
