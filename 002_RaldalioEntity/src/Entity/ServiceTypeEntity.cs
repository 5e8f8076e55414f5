/*
 * Describes one type of service: its names and codes, a payroll code as an id and as an object,
 * limits, a rate, invoicing and admin frequency settings, and flags such as bulk funding,
 * recurring appointments and residential use. There is no constructor, so Limits is null until
 * assigned, and Clone delegates to EntityHelper.ShallowCopyEntity.
 */
using System.Collections.Generic;
using Raldalio.Entity.Entity.Services;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Service;

namespace Raldalio.Entity.Entity
{
    public class ServiceTypeEntity
    {
        public ServiceTypeEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string DocumentName { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// PayrollCodeId and PayrollCode carry the same link as a key and as an object; setting one
        /// does not update the other in this class.
        /// </summary>
        public int PayrollCodeId { get; set; }

        public PayrollCodeEntity PayrollCode { get; set; }

        public bool BulkFunding { get; set; }

        public bool CanRecurAppointments { get; set; }

        public List<LimitEntity> Limits { get; set; }

        public float Rate { get; set; }

        public bool UseFunding { get; set; }

        public bool CanAddClaims { get; set; }

        public string COANumber { get; set; }

        public string AccountingId { get; set; }

        public InvoicingType InvoicingType { get; set; }

        public AdminFrequency AdminFrequency { get; set; }

        public bool MondayizeStartDate { get; set; }

        public bool SundayizeEndDate { get; set; }

        public bool IsResidential { get; set; }

        public string ProgramCode { get; set; }
    }
}
