/*
 * Maps archived appointments to a separate ArchivedAppointments table keyed by Id, with no
 * relationships configured here.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class ArchivedAppointmentMap : EntityTypeConfiguration<ArchivedAppointmentEntity>
    {
        public ArchivedAppointmentMap()
        {
            this.HasKey(p => p.Id);

            this.ToTable("ArchivedAppointments");
        }
    }
}
