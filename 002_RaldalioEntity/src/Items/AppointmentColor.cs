/*
 * Named colour for appointment types, with the colour packed into one int as Argb. ToString
 * returns Name.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class AppointmentColor
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Argb { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
