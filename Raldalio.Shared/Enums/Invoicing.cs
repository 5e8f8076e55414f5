namespace Raldalio.Shared.Enums.Invoicing
{
    public enum HistoryType
    {
        None = 0
    }

    public enum InvoiceReportType
    {
        None = 0
    }
}
