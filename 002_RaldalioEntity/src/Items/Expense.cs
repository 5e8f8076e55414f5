/*
 * Expense claim entity holding the claimant, the client, the amounts, the funding purpose, the
 * status and category, and the attached documents.
 */
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.Service;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class Expense
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public string ClientName { get; set; }
        [DataMember]
        public User User { get; set; }
        [DataMember]
        public DateTime Date { get; set; }
        [DataMember]
        public DateTime DateCreated { get; set; }
        /// <summary>
        /// DatePaid is non-nullable, so an unpaid expense holds DateTime.MinValue unless the caller
        /// sets something else.
        /// </summary>
        [DataMember]
        public DateTime DatePaid { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string ServiceType { get; set; }
        /// <summary>
        /// Amount and ApprovedAmount are separate floats. Nothing here limits the approved amount
        /// to the claimed one.
        /// </summary>
        [DataMember]
        public float Amount { get; set; }
        [DataMember]
        public float ApprovedAmount { get; set; }
        [DataMember]
        public FundingPurpose FundingPurpose { get; set; }
        [DataMember]
        public ExpenseStatus Status { get; set; }
        [DataMember]
        public ExpenseCategory Category { get; set; }
        [DataMember]
        public bool NotClientRelated { get; set; }
        [DataMember]
        public bool BulkFunding { get; set; }
        /// <summary>
        /// Documents has no initializer, so it is null until a caller or deserializer assigns a
        /// list.
        /// </summary>
        [DataMember]
        public List<ExpenseDocument> Documents { get; set; }
    }
}
