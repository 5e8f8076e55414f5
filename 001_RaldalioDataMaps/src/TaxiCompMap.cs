/*
 * Maps taxi companies to the TaxiCompanies table, with Id as the primary key.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class TaxiCompMap : EntityTypeConfiguration<TaxiCompanyEntity>
    {
        public TaxiCompMap()
        {
            ToTable("TaxiCompanies");
            HasKey(p => p.Id);
        }
    }
}
