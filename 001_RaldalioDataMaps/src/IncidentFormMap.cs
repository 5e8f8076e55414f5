/*
 * Maps incident forms to the formIncidents table; everything else follows Entity Framework
 * conventions.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using System.Data.Entity.ModelConfiguration;



namespace Raldalio.Data.Maps
{
    class IncidentFormMap : EntityTypeConfiguration<IncidentFormEntity>
    {
        public IncidentFormMap()
        {
            ToTable("formIncidents");
        }
    }
}
