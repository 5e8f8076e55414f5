/*
 * Maps language entities to the Languages lookup table with an integer Id key.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class LanguagesMap : EntityTypeConfiguration<LanguageEntity>
    {
        public LanguagesMap()
        {
            this.ToTable("Languages");

            this.HasKey<int>(p => p.Id);
        }
    }
}
