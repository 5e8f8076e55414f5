using System;
using System.Collections.Generic;
using Raldalio.Shared.Enums.Forms;

namespace Raldalio.Entity.Entity
{
    public class HazardReportFormEntity : FormsEntity
    {
        public HazardReportFormEntity()
        {
            Documents = new List<HazardDocumentEntity>();
        }

        public DateTime DateIdentified { get; set; }

        public bool HazardinClientsHome { get; set; }

        public HazardType TypeOfHazard { get; set; }

        public bool SubmittedElectronically { get; set; }

        public string ClientServiceCoordinatorsEmail { get; set; }

        public string EmployeesEmail { get; set; }

        public string HazardNotes { get; set; }

        public string ServiceManagerComments { get; set; }

        public string ServiceManagerName { get; set; }

        /// <summary>
        /// Not nullable, so a hazard not yet actioned holds the default DateTime.
        /// </summary>
        public DateTime DateActioned { get; set; }

        public virtual ICollection<HazardDocumentEntity> Documents { get; set; }
    }
}
