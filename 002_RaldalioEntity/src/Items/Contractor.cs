/*
 * Payment and tax details for a contractor, keyed by UserId. These cover the tax number, a bank
 * account with particulars, code and reference, and GST status. They also hold a rate with its
 * Frequency, a funding purpose, and whether the contractor serves multiple clients.
 */
using Raldalio.Shared.Enums.Service;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [System.Serializable]
    [DataContract]
    public class Contractor
    {
        [DataMember] public int UserId { get; set; }

        [DataMember] public string IRDNumber { get; set; }

        [DataMember] public string BankAccount { get; set; }

        [DataMember] public string BankAccountName { get; set; }

        [DataMember] public string Particulars { get; set; }

        [DataMember] public string Code { get; set; }

        [DataMember] public string Reference { get; set; }

        [DataMember] public bool PayDirect { get; set; }

        [DataMember] public bool GSTRegistered { get; set; }

        /// <summary>
        /// Rate is a float, so values derived from it carry single-precision rounding.
        /// </summary>
        [DataMember] public float Rate { get; set; }

        [DataMember] public Frequency Frequency { get; set; }

        [DataMember] public FundingPurpose FundingPurpose { get; set; }

        [DataMember] public bool MultipleClients { get; set; }
    }
}
