/*
 * Maps audit edits to the AuditEdits table by Id; their required audit link is configured from the
 * audit side.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class AuditEditMap : EntityTypeConfiguration<AuditEditEntity>
    {
        public AuditEditMap()
        {
            this.ToTable("AuditEdits");

            this.HasKey(p => p.Id);
        }
    }
}
