/*
 * Maps audits to the Audits table; each audit owns edits that must reference it, and may point at
 * a client and a staff member.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class AuditMap : EntityTypeConfiguration<AuditEntity>
    {
        public AuditMap()
        {
            this.ToTable("Audits");

            this.HasKey(p => p.Id);

            this.HasMany(p => p.AuditEdits).WithRequired(c => c.Audit).HasForeignKey(p => p.AuditId);

            // Cascade is off, so deleting a client or staff record does not delete their audits.
            this.HasOptional(m => m.Client).WithMany().HasForeignKey(p => p.ClientId).WillCascadeOnDelete(false);
            this.HasOptional(m => m.Staff).WithMany().HasForeignKey(p => p.StaffId).WillCascadeOnDelete(false);
        }
    }
}
