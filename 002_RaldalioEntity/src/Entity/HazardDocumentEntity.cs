/*
 * Ties a DocumentEntity to one hazard report form through both an id and an object.
 */
namespace Raldalio.Entity.Entity
{
    public class HazardDocumentEntity : DocumentEntity
    {
        public int HazardReportId
        {
            get;
            set;
        }
        
        public HazardReportFormEntity HazardReport
        {
            get;
            set;
        }
    }
}
