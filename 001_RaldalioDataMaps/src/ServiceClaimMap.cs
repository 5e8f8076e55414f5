/*
 * Maps service claims to ServiceClaims and sets up their links: a required creator; an optional
 * contractor, processor, payer, payment information and invoice report; an optional one-to-one
 * breakdown; and a collection of claim documents. No key is set here, so EF conventions choose it.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    class ServiceClaimMap : EntityTypeConfiguration<ServiceClaimEntity>
    {
        public ServiceClaimMap()
        {
            ToTable("ServiceClaims");

            // Optional links such as this one make ContractorId nullable, so a claim can exist
            // without a contractor.
            HasOptional(p => p.Contractor)
                .WithMany()
                .HasForeignKey(p => p.ContractorId);

            HasRequired(p => p.CreatedBy)
                .WithMany()
                .HasForeignKey(p => p.CreatedById);

            HasOptional(p => p.ProcessedBy)
                .WithMany()
                .HasForeignKey(p => p.ProcessedById);

            HasOptional(p => p.PaidBy)
                .WithMany()
                .HasForeignKey(p => p.PaidById);

            HasOptional(p => p.PaymentInformation)
                .WithMany()
                .HasForeignKey(p => p.PaymentInformationId);

            // The breakdown is the dependent and shares the claim's key, so a claim has at most
            // one breakdown, which is deleted with the claim.
            HasOptional(p => p.ClaimBreakdown)
                .WithRequired(p => p.ServiceClaim).WillCascadeOnDelete(true);

            // Cascade is turned off, so deleting an invoice report never deletes the claims that
            // reference it.
            HasOptional(p => p.InvoiceReport)
                .WithMany()
                .HasForeignKey(p => p.InvoiceReportId).WillCascadeOnDelete(false);

            // Each claim document must reference its claim through ServiceClaimId.
            HasMany(p => p.ClaimDocuments)
                .WithRequired(p => p.ServiceClaim)
                .HasForeignKey(p => p.ServiceClaimId);

        }
    }
}
