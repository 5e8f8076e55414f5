/*
 * Maps visitor log users to the VisitorLogUsers table, with Id as the primary key.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class VisitorLogUserMap : EntityTypeConfiguration<VisitorLogUserEntity>
    {
        public VisitorLogUserMap()
        {
            this.ToTable("VisitorLogUsers");
            this.HasKey(p => p.Id);
        }
    }
}
