using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A risk recorded against one user; visible while CeasedDate is null and it is not archived.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UserRisk
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public DateTime? CeasedDate { get; set; }

        [DataMember]
        public bool IsArchived { get; set; }
    }
}
