using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    /// <summary>
    /// Maps EGL invoice history onto the "historyegl" table. Its run is set up in
    /// InvoiceHistoryMap.
    /// </summary>
    public class EGLInvoiceHistoryMap : EntityTypeConfiguration<EGLInvoiceHistoryEntity>
    {
        public EGLInvoiceHistoryMap()
        {
            ToTable("historyegl");
        }
    }
}
