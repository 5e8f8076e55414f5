/*
 * Maps next-of-kin contacts to the NextOfKin table, with Id as the primary key.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class NextOfKinMap : EntityTypeConfiguration<NextOfKinEntity>
    {
        public NextOfKinMap()
        {
            ToTable("NextOfKin");
            HasKey(p => p.Id);
            // The name, email and phone columns are all non-Unicode with a limit of 100
            // characters.
            Property(p => p.FirstName).HasMaxLength(100).IsUnicode(false);
            Property(p => p.LastName).HasMaxLength(100).IsUnicode(false);
            Property(p => p.Email).HasMaxLength(100).IsUnicode(false);
            Property(p => p.HomePhone).HasMaxLength(100).IsUnicode(false);
            Property(p => p.MobilePhone).HasMaxLength(100).IsUnicode(false);
        }
    }
}
