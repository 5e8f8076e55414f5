using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// General permissions of one Role; only the Id is carried.
    /// </summary>
    [Serializable, DataContract]
    public class GeneralPermissions
    {
        [DataMember]
        public int Id { get; set; }
    }
}
