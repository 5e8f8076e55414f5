/*
 * Maps leave adjustments to leaveadjustments by Id; their required balance link is configured in
 * the balance mapping.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class LeaveAdjustmentMap : EntityTypeConfiguration<LeaveAdjustmentEntity>
    {
        public LeaveAdjustmentMap()
        {
            this.ToTable("leaveadjustments");

            this.HasKey(p => p.Id);
        }
    }
}
