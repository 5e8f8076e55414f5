/*
 * Stores profiles in the Profiles table, keyed by UserId, so each user id has at most one profile.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class ProfileMap : EntityTypeConfiguration<ProfileEntity>
    {
        public ProfileMap()
        {
            ToTable("Profiles");
            HasKey(p => p.UserId);
        }
    }
}
