using System;
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One invoicing run, grouping the claims and appointments it invoiced and the invoice lines
    /// it produced.
    /// </summary>
    public class InvoiceHistoryEntity
    {
        /// <summary>
        /// All collections start empty so a run can be filled without null checks.
        /// </summary>
        public InvoiceHistoryEntity()
        {
            ServiceClaims = new List<ServiceClaimEntity>();
            Appointments = new List<AppointmentEntity>();
            QUAVAVANInvoiceHistory = new List<QUAVAVANInvoiceHistoryEntity>();
            FFSInvoiceHistory = new List<FFSInvoiceHistoryEntity>();
            EGLInvoiceHistory = new List<EGLInvoiceHistoryEntity>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public DateTime Date { get; set; }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        /// <summary>
        /// Claims point here through ServiceClaimEntity.InvoiceHistoryId.
        /// </summary>
        public virtual ICollection<ServiceClaimEntity> ServiceClaims { get; set; }

        /// <summary>
        /// Appointments point here through AppointmentEntity.HistoryId.
        /// </summary>
        public virtual ICollection<AppointmentEntity> Appointments { get; set; }

        public virtual ICollection<QUAVAVANInvoiceHistoryEntity> QUAVAVANInvoiceHistory { get; set; }

        public virtual ICollection<FFSInvoiceHistoryEntity> FFSInvoiceHistory { get; set; }

        public virtual ICollection<EGLInvoiceHistoryEntity> EGLInvoiceHistory { get; set; }
    }
}
