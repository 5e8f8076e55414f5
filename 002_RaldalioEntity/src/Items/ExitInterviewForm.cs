using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class ExitInterviewForm : Forms
    {
    }
}
