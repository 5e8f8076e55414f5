/*
 * Payroll code with a display Name, a separate SalaryName, a PayrollCodeType and flags for cell
 * phone allowance and mileage. AppointmentType refers to it.
 */
using Raldalio.Shared.Enums.Administration;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class PayrollCode
    {
        #region Data Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string SalaryName { get; set; }

        [DataMember]
        public PayrollCodeType Type { get; set; }

        [DataMember]
        public bool CellPhoneAllowance { get; set; }

        [DataMember]
        public bool Mileage { get; set; }

        /// <summary>
        /// String conversion returns Name, not SalaryName.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion Data Properties
    }
}
