/*
 * Maps expenses to the Expenses table, with each expense owning many documents.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class ExpenseMap : EntityTypeConfiguration<ExpenseEntity>
    {
        public ExpenseMap()
        {
            ToTable("Expenses");
            // Each document requires an expense through ExpenseId.
            HasMany(p => p.Documents).WithRequired(p => p.Expense).HasForeignKey(p => p.ExpenseId);
        }
    }
}
