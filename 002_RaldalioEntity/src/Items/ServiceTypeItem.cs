using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Service;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A kind of service, with its payroll code, rate, limits, invoicing and scheduling options.
    /// </summary>
    [Serializable, DataContract]
    public class ServiceType
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string DocumentName { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public int PayrollCodeId { get; set; }

        [DataMember]
        public PayrollCode PayrollCode { get; set; }

        [DataMember]
        public bool BulkFunding { get; set; }

        [DataMember]
        public bool CanRecurAppointments { get; set; }

        [DataMember]
        public List<Limit> Limits { get; set; }

        [DataMember]
        public float Rate { get; set; }

        [DataMember]
        public bool UseFunding { get; set; }

        [DataMember]
        public bool CanAddClaims { get; set; }

        [DataMember]
        public string COANumber { get; set; }

        [DataMember]
        public string AccountingId { get; set; }

        [DataMember]
        public InvoicingType InvoicingType { get; set; }

        [DataMember]
        public AdminFrequency AdminFrequency { get; set; }

        [DataMember]
        public bool MondayizeStartDate { get; set; }

        [DataMember]
        public bool SundayizeEndDate { get; set; }

        [DataMember]
        public string ProgramCode { get; set; }

        /// <summary>
        /// The name is what claims and reports show for the service type.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
