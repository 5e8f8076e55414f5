/*
 * Links a user id to a photo file by its name and path, as a plain serializable record with no
 * logic.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract]
    public class PhotoId
    {
        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public string FileName { get; set; }
        [DataMember]
        public string FilePath { get; set; }
    }
}
