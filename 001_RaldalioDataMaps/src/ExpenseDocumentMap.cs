using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Items;

namespace Raldalio.Data.Maps
{
    /// <summary>
    /// A document subtype: its own columns go to "documentsexpense", the shared ones to Documents.
    /// ExpenseMap sets up its link to the expense.
    /// </summary>
    public class ExpenseDocumentMap : EntityTypeConfiguration<ExpenseDocumentEntity>
    {
        public ExpenseDocumentMap()
        {
            ToTable("documentsexpense");
        }
    }
}
