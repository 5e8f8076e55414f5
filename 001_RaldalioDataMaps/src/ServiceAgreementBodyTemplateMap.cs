/*
 * Entity Framework mapping that stores ServiceAgreementBodyTemplateEntity in table
 * serviceagreementbodytemplates; the key and columns follow EF conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class ServiceAgreementBodyTemplateMap : EntityTypeConfiguration<ServiceAgreementBodyTemplateEntity>
    {
        public ServiceAgreementBodyTemplateMap()
        {
            ToTable("serviceagreementbodytemplates");
        }
    }
}
