/*
 * Maps basic skills quiz forms to the FormsBasicSkillsQuiz table; everything else follows Entity
 * Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class BasicSkillsQuizFormMap : EntityTypeConfiguration<BasicSkillsQuizFormEntity>
    {
        public BasicSkillsQuizFormMap()
        {
            ToTable("FormsBasicSkillsQuiz");
        }
    }
}
