using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class ClientLocationItem
    {
        public ClientLocationItem(int id, string name)
        {
            Id = id;
            Name = name;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Location { get; set; }
    }
}
