/*
 * One step's text within a tutorial, linked to its TutorialEntity by TutorialId.
 */
namespace Raldalio.Entity.Entity
{
    public class TutorialStepEntity
    {
        public TutorialStepEntity()
        {
        }

        public int Id { get; set; }

        public int TutorialId { get; set; }

        public TutorialEntity Tutorial { get; set; }

        public string Step { get; set; }
    }
}
