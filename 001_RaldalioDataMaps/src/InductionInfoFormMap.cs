/*
 * Maps induction info forms to the FormsInductionInfo table; everything else follows Entity
 * Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class InductionInfoFormMap : EntityTypeConfiguration<InductionInfoFormEntity>
    {
        public InductionInfoFormMap()
        {
            ToTable("FormsInductionInfo");
        }
    }
}
