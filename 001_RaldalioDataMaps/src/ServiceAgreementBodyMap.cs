/*
 * Entity Framework mapping that stores ServiceAgreementBodyEntity in table serviceagreementbody;
 * the key and columns follow EF conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class ServiceAgreementBodyMap : EntityTypeConfiguration<ServiceAgreementBodyEntity>
    {
        public ServiceAgreementBodyMap()
        {
            ToTable("serviceagreementbody");
        }
    }
}
