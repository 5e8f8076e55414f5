/*
 * Maps leave forms to the FormsLeave table, each needing a leave type through LeaveTypeId; leave
 * types keep no collection of forms.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class LeaveFormMap : EntityTypeConfiguration<LeaveFormEntity>
    {
        public LeaveFormMap()
        {
            ToTable("FormsLeave");
            HasRequired(p =>p.LeaveType).WithMany().HasForeignKey(p => p.LeaveTypeId);
        }
    }
}
