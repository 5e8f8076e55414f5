/*
 * Payment details attached to a user: tax number, bank account and reference fields, rate, GST
 * status, payment frequency and funding purpose.
 */
using Raldalio.Shared.Enums.Service;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class ContractorEntity
    {
        public ContractorEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int UserId { get; set; }
        [ForeignKey("UserId")]
        public virtual UserEntity User { get; set; }

        public string IRDNumber { get; set; }

        public string BankAccount { get; set; }

        public string BankAccountName { get; set; }

        public string Particulars { get; set; }

        public string Code { get; set; }

        public string Reference { get; set; }

        public bool PayDirect { get; set; }

        public float Rate { get; set; }

        public bool GSTRegistered { get; set; }

        /// <summary>
        /// Frequency and FundingPurpose are enums, which the ORM stores as their underlying
        /// integers by default.
        /// </summary>
        public Frequency Frequency { get; set; }

        public FundingPurpose FundingPurpose { get; set; }

        public bool MultipleClients { get; set; }
    }
}
