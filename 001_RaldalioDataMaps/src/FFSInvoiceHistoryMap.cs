using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    /// <summary>
    /// Maps FFS invoice history onto the "historyffs" table. Its run is set up in
    /// InvoiceHistoryMap.
    /// </summary>
    public class FFSInvoiceHistoryMap : EntityTypeConfiguration<FFSInvoiceHistoryEntity>
    {
        public FFSInvoiceHistoryMap()
        {
            ToTable("historyffs");
        }
    }
}
