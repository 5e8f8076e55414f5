/*
 * Maps taxi information to the TaxiInformation table, linking each row to a required taxi company
 * and a required user.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class TaxiInfoMap : EntityTypeConfiguration<TaxiInformationEntity>
    {
        public TaxiInfoMap()
        {
            ToTable("TaxiInformation");

            HasRequired(p => p.TaxiCompany).WithMany().HasForeignKey(p => p.TaxiCompanyId);
            // Unlike the company, a user exposes its rows through its TaxiInformation collection.
            HasRequired(p => p.User).WithMany(u => u.TaxiInformation).HasForeignKey(p => p.UserId);
        }
    }
}
