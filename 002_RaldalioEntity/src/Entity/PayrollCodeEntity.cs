/*
 * A payroll code with a display name, salary name and type, plus flags marking whether it covers
 * cell phone allowance and mileage.
 */
using Raldalio.Shared.Enums.Administration;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class PayrollCodeEntity
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string SalaryName { get; set; }

        public PayrollCodeType Type { get; set; }

        public bool CellPhoneAllowance { get; set; }

        public bool Mileage { get; set; }
    }
}
