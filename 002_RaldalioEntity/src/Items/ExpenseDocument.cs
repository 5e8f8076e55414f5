/*
 * Document subtype that links a file to an expense by id and navigation property, keeping object
 * identity when serialized, and displays as its file name.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [System.Serializable]
    [DataContract(IsReference=true)]
    public class ExpenseDocument : Document
    {
        [DataMember] public int ExpenseId { get; set; }

        [DataMember] public Expense Expense { get; set; }

        public override string ToString()
        {
            return FileName;
        }
    }
}
