namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One item of the cultural and relationships area. Risks and support needs come from the base class.
    /// </summary>
    public class CulturalRelationshipsDomainItemEntity : DomainItemEntity
    {
        public CulturalRelationshipsDomainItemEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// Holds the key of the owning Domain. Keep the spelling, because other code binds to this
        /// exact property name.
        /// </summary>
        public int DomianId { get; set; }

        public virtual CulturalRelationshipsDomainEntity Domain { get; set; }

        public Raldalio.Shared.Enums.NeedsAndRisk.CulturalAndRelationshipsType Type { get; set; }
    }
}
