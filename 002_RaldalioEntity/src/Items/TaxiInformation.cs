using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A user's account with one taxi company.
    /// </summary>
    [Serializable, DataContract]
    public class TaxiInformation
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public string AccountNumber { get; set; }

        [DataMember]
        public string Reference { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public int TaxiCompanyId { get; set; }

        [DataMember]
        public TaxiCompany TaxiCompany { get; set; }
    }
}
