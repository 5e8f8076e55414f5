using Raldalio.Entity.Entity;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Entity containing info of documents relevant to an expense (e.g. docket provided by the user)
    /// </summary>
    public class ExpenseDocumentEntity : DocumentEntity
    {
        /// <summary>
        /// Expense Id
        /// </summary>
        public int ExpenseId { get; set; }

        /// <summary>
        /// Expense
        /// </summary>
        public ExpenseEntity Expense { get; set; }
    }
}
