using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    /// <summary>
    /// Maps QUAVAVAN invoice history onto the "historyquavavan" table. Its run is set up in
    /// InvoiceHistoryMap.
    /// </summary>
    public class QUAVAVANInvoiceHistoryMap : EntityTypeConfiguration<QUAVAVANInvoiceHistoryEntity>
    {
        public QUAVAVANInvoiceHistoryMap()
        {
            ToTable("historyquavavan");
        }
    }
}
