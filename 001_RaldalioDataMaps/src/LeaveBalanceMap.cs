/*
 * Maps leave balances to leavebalances by Id; each balance owns adjustments that must reference it
 * through a non-nullable LeaveBalanceId.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class LeaveBalanceMap : EntityTypeConfiguration<LeaveBalanceEntity>
    {
        public LeaveBalanceMap()
        {
            this.ToTable("leavebalances");

            this.HasKey(p => p.Id);

            this.HasMany(p => p.Adjustments).WithRequired(p => p.LeaveBalance).HasForeignKey(p => p.LeaveBalanceId);
        }
    }
}
