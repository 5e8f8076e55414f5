namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// A basic skills quiz form. It stores only the common form fields of FormsEntity, in its own
    /// table.
    /// </summary>
    public class BasicSkillsQuizFormEntity : FormsEntity
    {
    }
}
