/*
 * A release with its number parts, name, type, publish date and published flag, plus a list of
 * VersionChange entries. ToString joins the number parts with dots.
 */
using Raldalio.Shared.Enums.General;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class Version
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int Major { get; set; }
        [DataMember]
        public int Minor { get; set; }
        [DataMember]
        public int Revision { get; set; }
        [DataMember]
        public int Build { get; set; }
        [DataMember]
        public DateTime DatePublished { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool Published { get; set; }
        [DataMember]
        public VersionType VersionType { get; set; }
        [DataMember]
        public List<VersionChange> Changes { get; set; }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
        }
    }
}
