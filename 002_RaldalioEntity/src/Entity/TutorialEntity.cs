/*
 * A tutorial tied to a page by its TutorialPageId, with a title and the RoleType it is visible to.
 */
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Tutorial;

namespace Raldalio.Entity.Entity
{
    public class TutorialEntity
    {
        public int Id { get; set; }

        public TutorialPageId PageId { get; set; }

        public string Title { get; set; }

        public RoleType VisibleTo { get; set; }
    }
}
