namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One item of the daily living area. Risks and support needs come from the base class.
    /// </summary>
    public class DailyLivingDomainItemEntity : DomainItemEntity
    {
        public DailyLivingDomainItemEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// Holds the key of the owning Domain. Keep the spelling, because other code binds to this
        /// exact property name.
        /// </summary>
        public int DomianId { get; set; }

        public virtual DailyLivingDomainEntity Domain { get; set; }

        public Raldalio.Shared.Enums.NeedsAndRisk.DailyLivingTypes Type { get; set; }
    }
}
