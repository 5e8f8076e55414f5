/*
 * Maps financial information entities to the financialInformation table keyed by Id, with no
 * relationships configured here.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class FinancialInformationMap
        : EntityTypeConfiguration<FinancialInformationEntity>
    {
        public FinancialInformationMap()
        {
            this.ToTable("financialInformation");

            this.HasKey(p => p.Id);
        }
    }
}
