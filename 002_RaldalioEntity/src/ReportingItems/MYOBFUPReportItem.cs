namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item of the MYOBFUP report (Staff FUP record)
    /// </summary>
    public class MYOBFUPReportItem
    {
        /// <summary>
        /// User ID (username)
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Full name of the staff
        /// </summary>
        public string StaffName { get; set; }

        /// <summary>
        /// Number of hours of public holidays during the current fortnight
        /// </summary>
        public double Hours { get; set; }
    }
}
