/*
 * Lookup entities for languages and ethnicities, each with an Id, a display Name and the users
 * linked to it. Both are marked IsReference, so shared or circular references in UserList
 * serialize as references instead of repeated copies.
 */
using Raldalio.Shared.Enums.User;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class Languages
    {
        /// <summary>
        /// UserList starts empty so code can add users without a null check. Deserialization skips
        /// this constructor.
        /// </summary>
        public Languages()
        {
            this.UserList = new List<User>();
        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public List<User> UserList { get; set; }

        /// <summary>
        /// Returns the raw Name, so display code gets null when Name was never set.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class Ethnicity
    {
        public Ethnicity()
        {
            this.UserList = new List<User>();
        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EthnicitySubType Type { get; set; }
        [DataMember]
        public List<User> UserList { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

}
