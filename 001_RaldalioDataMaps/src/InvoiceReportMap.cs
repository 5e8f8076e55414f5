using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    /// <summary>
    /// The report header. Each line map ties its lines to the report; ServiceClaimMap ties the
    /// claims.
    /// </summary>
    public class InvoiceReportMap : EntityTypeConfiguration<InvoiceReportEntity>
    {
        public InvoiceReportMap()
        {
            ToTable("InvoiceReports");
            HasKey(p => p.Id);
            HasRequired(p => p.User).WithMany().HasForeignKey(p => p.UserId);
        }
    }
}
