using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class ClientLocationItem
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Location { get; set; }
    }
}
