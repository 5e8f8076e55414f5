using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class SigneeDocumentMap : EntityTypeConfiguration<SigneeDocumentEntity>
    {
        public SigneeDocumentMap()
        {
            ToTable("serviceagreementsignatures");
            // Shares the signee's key: ServiceAgreementSigneeMap makes it the dependent of a
            // required one-to-one with the signee.
            HasKey(p => p.SigneeId);
        }
    }
}
