/*
 * Maps exit interview forms to the FormsExitInterview table; everything else follows Entity
 * Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class ExitInterviewFormMap : EntityTypeConfiguration<ExitInterviewFormEntity>
    {
        public ExitInterviewFormMap()
        {
            ToTable("FormsExitInterview");
        }
    }
}
