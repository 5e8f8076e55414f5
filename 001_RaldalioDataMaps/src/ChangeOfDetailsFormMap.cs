/*
 * Maps change of details forms to the FormsChangeOfDetails table; everything else follows Entity
 * Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class ChangeOfDetailsFormMap : EntityTypeConfiguration<ChangeOfDetailsFormEntity>
    {
        public ChangeOfDetailsFormMap()
        {
            ToTable("FormsChangeOfDetails");
        }
    }
}
