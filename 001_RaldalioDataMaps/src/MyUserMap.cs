/*
 * Maps the entity to the UserMyUser table; no key is set here.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class MyUserMap : EntityTypeConfiguration<MyUserEntity>
    {
        public MyUserMap()
        {
             ToTable("UserMyUser");
        }
    }
}
