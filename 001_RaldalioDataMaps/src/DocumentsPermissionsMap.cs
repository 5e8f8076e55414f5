/*
 * Entity Framework mapping that stores DocumentsPermissionsEntity in table permissionsdocuments
 * and sets Id as its primary key.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class DocumentsPermissionsMap : EntityTypeConfiguration<DocumentsPermissionsEntity>
    {
        public DocumentsPermissionsMap()
        {
            ToTable("permissionsdocuments");

            HasKey(p => p.Id);
        }
    }
}
