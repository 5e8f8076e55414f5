using System;
using System.Collections.Generic;
using Raldalio.Shared.Enums.General;

namespace Raldalio.Entity.Entity
{
    public class VersionEntity
    {
        public VersionEntity()
        {
            Changes = new List<VersionChangeEntity>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public int Major { get; set; }

        public int Minor { get; set; }

        public int Revision { get; set; }

        public int Build { get; set; }

        public DateTime DatePublished { get; set; }

        public bool Published { get; set; }

        public VersionType VersionType { get; set; }

        public virtual ICollection<VersionChangeEntity> Changes { get; set; }
    }
}
