/*
 * Entity Framework mapping that stores ServiceAgreementEntity in table serviceagreements, linking
 * each agreement to its body rows, one service line and its signees.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class ServiceAgreementMap : EntityTypeConfiguration<ServiceAgreementEntity>
    {
        public ServiceAgreementMap()
        {
            // Body rows and signees each need a parent agreement through ServiceAgreementId. Only
            // the body relationship sets cascade delete here, and the service line keeps no
            // collection of agreements.
            ToTable("serviceagreements");

            // *** Body ***
            HasMany(p => p.Body)
                .WithRequired(p => p.ServiceAgreement)
                .HasForeignKey(p => p.ServiceAgreementId)
                .WillCascadeOnDelete();

            // *** Service line ***
            HasRequired(p => p.ServiceLine)
                .WithMany()
                .HasForeignKey(p => p.ServiceLineId);

            // *** Signees ***
            HasMany(p => p.Signees)
                .WithRequired(p => p.ServiceAgreement)
                .HasForeignKey(p => p.ServiceAgreementId);
        }
    }
}
