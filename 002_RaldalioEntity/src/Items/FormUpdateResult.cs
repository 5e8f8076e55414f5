/*
 * Reports the outcome of saving a form: a success flag, the saved form's id when there is one, a
 * message and debug text.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class FormUpdateResult
    {
        [DataMember]
        public bool Success { get; set; }
        [DataMember]
        public int? SavedFormId { get; set; }     
        [DataMember]
        public string Message { get; set; }    
        [DataMember]
        public string DebugInfo { get; set; }
    }
}
