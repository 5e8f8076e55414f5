/*
 * Stores training records in the Training table, keyed by UserId, so there is one record per user
 * id.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    class TrainingMap : EntityTypeConfiguration<TrainingEntity>
    {
        public TrainingMap()
        {
            ToTable("Training");
            HasKey(p => p.UserId);
        }
    }
}
