/*
 * Represents one processed claims run, made by a user on a date under a ProcessHistoryType. It
 * owns the service claims it covered and the direct-credit, admin and direct-support rows it
 * produced. Each row points back through its HistoryId.
 */
using System;
using System.Collections.Generic;
using Raldalio.Shared.Enums.Service;

namespace Raldalio.Entity.Entity
{
    public class ProcessedClaimsHistoryEntity
    {
        /// <summary>
        /// Every collection starts as an empty List, so rows can be added to a new run without null
        /// checks. The public setters can still replace the lists.
        /// </summary>
        public ProcessedClaimsHistoryEntity()
        {
            ServiceClaims = new List<ServiceClaimEntity>();
            DirectCreditHistory = new List<DirectCreditHistoryEntity>();
            AdminInvoiceHistory = new List<AdminClaimHistoryEntity>();
            DirectSupportHistory = new List<DirectSupportClaimHistoryEntity>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public DateTime Date { get; set; }

        public int UserId { get; set; }

        public UserEntity User { get; set; }

        public ProcessHistoryType Type { get; set; }

        public ICollection<ServiceClaimEntity> ServiceClaims { get; set; }

        public ICollection<DirectCreditHistoryEntity> DirectCreditHistory { get; set; }

        public ICollection<AdminClaimHistoryEntity> AdminInvoiceHistory { get; set; }

        public ICollection<DirectSupportClaimHistoryEntity> DirectSupportHistory { get; set; }
    }
}
