/*
 * Entity Framework mapping that stores ServiceAgreementSigneeEntity in table
 * serviceagreementsignees and pairs each signee one-to-one with a signature.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class ServiceAgreementSigneeMap : EntityTypeConfiguration<ServiceAgreementSigneeEntity>
    {
        public ServiceAgreementSigneeMap()
        {
            // The signee is the principal, so deleting a signee also deletes its signature row.
            ToTable("serviceagreementsignees");

            // 1:1
            HasRequired(p => p.Signature)
                .WithRequiredPrincipal(ad => ad.Signee)
                .WillCascadeOnDelete(true);
        }
    }
}
