/*
 * Document subtype that links a file to an employee accident form by id and navigation property,
 * and displays as its file name.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class EmployeeAccidentDocument : Document
    {
        [DataMember] public int EmployeeAccidentId { get; set; }
        [DataMember] public EmployeeAccidentForm EmployeeAccident { get; set; }

        public override string ToString()
        {
            return FileName;
        }
    }
}
