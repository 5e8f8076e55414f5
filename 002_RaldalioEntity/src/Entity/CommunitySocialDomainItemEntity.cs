namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One item of the community and social area. Risks and support needs come from the base class.
    /// </summary>
    public class CommunitySocialDomainItemEntity : DomainItemEntity
    {
        public CommunitySocialDomainItemEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// Holds the key of the owning Domain. Keep the spelling, because other code binds to this
        /// exact property name.
        /// </summary>
        public int DomianId { get; set; }

        public virtual CommunitySocialDomainEntity Domain { get; set; }

        public Raldalio.Shared.Enums.NeedsAndRisk.CommunityAccessAndSocialParticipationType Type { get; set; }
    }
}
