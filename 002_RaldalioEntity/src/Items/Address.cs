/*
 * Postal and living details for one user, with FullAddress derived from Street and Suburb rather
 * than stored.
 */
using Raldalio.Shared.Enums;
using Raldalio.Shared.Enums.User;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class Address
    {
        #region Public Properties

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public string Street { get; set; }

        [DataMember]
        public string Suburb { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public Province Province { get; set; }

        [DataMember]
        public Zone Zone { get; set; }

        [DataMember]
        public string PostalCode { get; set; }

        /// <summary>
        /// Rebuilt on each read: with Street A and Suburb B it gives "A, B". Null parts become
        /// empty text on either side of the comma.
        /// </summary>
        [DataMember]
        public string FullAddress
        {
            get { return $"{Street}, {Suburb}"; }

            // The empty setter gives the property the set accessor that a data contract member
            // needs. Any value written to it is discarded.
            set { }
        }

        public override string ToString()
        {
            return FullAddress;
        }

        [DataMember]
        public AccommodationType AccommodationType { get; set; }

        [DataMember]
        public LivingSituation LivingSituation { get; set; }

        [DataMember]
        public string SecurityCode { get; set; }

        #endregion Public Properties
    }
}
