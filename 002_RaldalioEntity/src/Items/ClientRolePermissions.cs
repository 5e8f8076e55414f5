/*
 * Yes/no switches for what a role may view, edit, add or delete on a client: disabilities, contact
 * details, needs and risks, services, notes, staff, exits, support, routines and documents. Each
 * defaults to false, so a new instance grants nothing until flags are set.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class ClientRolePermissions
    {
        /// <summary>
        /// Has no access modifier and is therefore private, yet DataMember still makes the data
        /// contract serializer read and write it. Code outside the class can neither read nor set
        /// it.
        /// </summary>
        [DataMember]
        int Id { get; set; }

        /// <summary>
        /// Most areas pair a view flag with an edit flag, and some add an add or delete flag.
        /// Nothing here links them, so an edit flag can be true while the matching view flag is
        /// false.
        /// </summary>
        [DataMember]
        public bool ViewDisabilitiesTab { get; set; }

        [DataMember]
        public bool EditDisabilitiesTab { get; set; }

        [DataMember]
        public bool ViewClientContactInformation { get; set; }

        [DataMember]
        public bool EditClientContactInformation { get; set; }

        [DataMember]
        public bool ViewNeedsAndRisks { get; set; }

        [DataMember]
        public bool EditNeedsAndRisks { get; set; }

        [DataMember]
        public bool ViewClientServies { get; set; }

        [DataMember]
        public bool EditClientServices { get; set; }

        [DataMember]
        public bool AddClientServices { get; set; }

        [DataMember]
        public bool ViewClientNotes { get; set; }

        [DataMember]
        public bool EditClientNotes { get; set; }

        [DataMember]
        public bool AddClientNotes { get; set; }

        [DataMember]
        public bool ViewMyStaff { get; set; }

        [DataMember]
        public bool EditMyStaff { get; set; }

        [DataMember]
        public bool ViewClientExits { get; set; }

        [DataMember]
        public bool EditClientExits { get; set; }

        [DataMember]
        public bool AddClientExits { get; set; }

        [DataMember]
        public bool ViewClientSupport { get; set; }

        [DataMember]
        public bool EditClientSupport { get; set; }

        [DataMember]
        public bool ViewClientRoutines { get; set; }

        [DataMember]
        public bool EditClientRoutines { get; set; }

        [DataMember]
        public bool AddClientRoutines { get; set; }

        [DataMember]
        public bool ViewClientDocuments { get; set; }

        [DataMember]
        public bool AddClientDocuments { get; set; }

        [DataMember]
        public bool DeleteClientDocuements { get; set; }
    }
}
