/*
 * Holds a serializable record of an admin percentage that applies to one service line funding
 * between StartDate and EndDate, linked by FundingId and the Funding reference.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class AdminPercentage
    {
        public AdminPercentage()
        {

        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int FundingId { get; set; }
        [DataMember]
        public ServiceLineFunding Funding { get; set; }

        [DataMember]
        public double Percentage { get; set; }

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }
    }
}
