/*
 * Maps support worker nomination forms to the FormsSupportWorkerNomination table; everything else
 * follows Entity Framework conventions.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class SupportWorkerNominationFormMap : EntityTypeConfiguration<SupportWorkerNominationFormEntity>
    {
        public SupportWorkerNominationFormMap()
        {
            ToTable("FormsSupportWorkerNomination");
        }
    }
}
