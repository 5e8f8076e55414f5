namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One item of the choice and control area. Risks and support needs come from the base class.
    /// </summary>
    public class ChoiceControlDomainItemEntity : DomainItemEntity
    {
        public ChoiceControlDomainItemEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// Holds the key of the owning Domain. Keep the spelling, because other code binds to this
        /// exact property name.
        /// </summary>
        public int DomianId { get; set; }

        public virtual ChoiceControlDomainEntity Domain { get; set; }

        public Raldalio.Shared.Enums.NeedsAndRisk.ChoiceAndControlType Type { get; set; }
    }
}
