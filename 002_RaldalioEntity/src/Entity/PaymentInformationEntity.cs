/*
 * Describes how payments are made for a user to a contractor: the bank account, account name,
 * particulars, code and reference, and a rate with its frequency and funding purpose. It also
 * holds GST registration and optional IRD details. Status, Type and Archive track the record's
 * standing.
 */
using System;
using Raldalio.Shared.Enums.Service;

namespace Raldalio.Entity.Entity
{
    public class PaymentInformationEntity
    {
        public PaymentInformationEntity()
        {
        }

        public PaymentInformationEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public DateTime DateCreated { get; set; }

        public PaymentInformationStatus Status { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// UserId and ContractorId both refer to UserEntity objects, so one record joins two users.
        /// </summary>
        public int UserId { get; set; }

        public UserEntity User { get; set; }

        public int ContractorId { get; set; }

        public UserEntity Contractor { get; set; }

        public string BankAccount { get; set; }

        public string BankAccountName { get; set; }

        public string Particulars { get; set; }

        public string Code { get; set; }

        public string Reference { get; set; }

        /// <summary>
        /// Rate and IRDPercentage are float, so they hold about seven significant digits, unlike
        /// the double amounts in the claim history rows.
        /// </summary>
        public float Rate { get; set; }

        public bool PayDirect { get; set; }

        public bool GSTRegistered { get; set; }

        public Frequency Frequency { get; set; }

        public FundingPurpose FundingPurpose { get; set; }

        /// <summary>
        /// PayIRD sits next to IRDPercentage, IRDCode and IRDParticulars, but nothing here checks
        /// those fields against it.
        /// </summary>
        public bool PayIRD { get; set; }

        public float IRDPercentage { get; set; }

        public string IRDCode { get; set; }

        public string IRDParticulars { get; set; }

        public PaymentInformationType Type { get; set; }

        public bool Archive { get; set; }
    }
}
