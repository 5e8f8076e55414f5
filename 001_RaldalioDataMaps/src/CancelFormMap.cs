using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Items;

namespace Raldalio.Data.Maps
{
    public class CancelFormMap : EntityTypeConfiguration<CancelFormEntity>
    {
        public CancelFormMap()
        {
            ToTable("CancelForms");
            // Shares the form's key: FormMap makes it the dependent of a one-to-one with the form.
            HasKey(p => p.FormId);
        }
    }
}
