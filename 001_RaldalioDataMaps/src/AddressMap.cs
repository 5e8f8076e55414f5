/*
 * Maps address records to the Addresses table, storing street, suburb, city and postal code as
 * bounded non-Unicode text columns.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class AddressMap : EntityTypeConfiguration<AddressEntity>
    {
        public AddressMap()
        {
            this.ToTable("Addresses");

            // Keying on UserId allows at most one address row per user id value.
            this.HasKey(p => p.UserId);

            this.Property(p => p.Street).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.Suburb).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.City).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.PostalCode).HasMaxLength(10).IsUnicode(false);
        }
    }
}
