/*
 * Maps forms to the Forms table, links them many-to-many with appointments and gives each form at
 * most one cancel form.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class FormMap : EntityTypeConfiguration<FormsEntity>
    {
        public FormMap()
        {
            ToTable("Forms");
            
            // The FormAppointments join table holds FormsRefId for the form side and
            // AppointmentsRefId for the appointment side.
            HasMany(p =>p.Appointments)
           .WithMany(p=>p.Forms)
           .Map(p => 
           {
               p.MapLeftKey("FormsRefId");
               p.MapRightKey("AppointmentsRefId");
               p.ToTable("FormAppointments");
           });

            // A cancel form depends on its form and is deleted together with it.
            HasOptional(p => p.CancelForm)
                .WithRequired(p => p.Form)
                .WillCascadeOnDelete();
        }
    }
}
