/*
 * Links an Id to a RoleEntity and carries no permission flags of its own.
 */
using DelegateDecompiler;
using Raldalio.Shared;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    public class GeneralPermissionsEntity
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public virtual RoleEntity Role { get; set; }
    }
}
