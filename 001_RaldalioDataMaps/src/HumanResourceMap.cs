/*
 * Maps human resource records to the HumanResources table keyed by UserId, with length-limited
 * non-Unicode columns for identity numbers.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class HumanResourceMap : EntityTypeConfiguration<HumanResourceEntity>
    {
        public HumanResourceMap()
        {
            ToTable("HumanResources");
            HasKey(p => p.UserId);
            Property(p => p.DriversLicenceNumber).HasMaxLength(50).IsUnicode(false);
            Property(p => p.PoliceCheckReferenceNumber).HasMaxLength(50).IsUnicode(false);
            Property(p => p.PassportNumber).HasMaxLength(50).IsUnicode(false);
            // The hop card number allows up to 150 characters, while the other three numbers allow
            // 50.
            Property(p => p.HopCardNumber).HasMaxLength(150).IsUnicode(false);
        }
    }
}
