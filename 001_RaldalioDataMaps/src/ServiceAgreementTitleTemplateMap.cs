/*
 * Entity Framework mapping that stores ServiceAgreementTitleTemplateEntity in table
 * serviceagreementtitletemplates, with its body entries and a required service type.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class ServiceAgreementTitleTemplateMap : EntityTypeConfiguration<ServiceAgreementTitleTemplateEntity>
    {
        public ServiceAgreementTitleTemplateMap()
        {
            // Each body entry needs one parent title through TitleId. Each title needs a service
            // type through ServiceTypeId, and the service type keeps no collection of titles.
            ToTable("serviceagreementtitletemplates");

            // *** 1:m ***
            HasMany(p => p.Body)
                .WithRequired(p => p.Title)
                .HasForeignKey(p => p.TitleId);

            // *** m:1 ***
            HasRequired(p => p.ServiceType)
                .WithMany()
                .HasForeignKey(p => p.ServiceTypeId);
        }
    }
}
