/*
 * Entity Framework mapping that stores PaymentInformationEntity in table paymentinformation, with
 * required links to a user and a contractor.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class PaymentInformationMap : EntityTypeConfiguration<PaymentInformationEntity>
    {
        public PaymentInformationMap()
        {
            ToTable("paymentinformation");

            // WithMany() with no lambda means neither the user nor the contractor keeps a
            // collection of payment rows.
            HasRequired(p => p.User)
                .WithMany()
                .HasForeignKey(p => p.UserId);

            HasRequired(p => p.Contractor)
                .WithMany()
                .HasForeignKey(p => p.ContractorId);
        }
    }
}
