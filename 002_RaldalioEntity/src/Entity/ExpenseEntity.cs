/*
 * An expense for a user. It records dates, description, amount and approved amount, funding
 * purpose, status and category, flags for non-client and bulk-funded expenses, and attached
 * documents.
 */
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class ExpenseEntity
    {
        public ExpenseEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        [Key]
        public int Id { get; set; }

        public int UserId { get; set; }

        public string ClientName { get; set; }

        [ForeignKey("UserId")]
        public UserEntity User { get; set; }

        public DateTime Date { get; set; }

        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Not nullable, so an expense with no payment written holds DateTime.MinValue here.
        /// </summary>
        public DateTime DatePaid { get; set; }

        public string Description { get; set; }

        public string ServiceType { get; set; }

        public float Amount { get; set; }

        public float ApprovedAmount { get; set; }

        public FundingPurpose FundingPurpose { get; set; }

        public ExpenseStatus Status { get; set; }

        public ExpenseCategory Category { get; set; }

        public bool NotClientRelated { get; set; }

        public bool BulkFunding { get; set; }

        /// <summary>
        /// Not initialized, so it is null on a new instance until assigned or loaded.
        /// </summary>
        public List<Raldalio.Entity.Items.ExpenseDocumentEntity> Documents { get; set; }
    }
}
