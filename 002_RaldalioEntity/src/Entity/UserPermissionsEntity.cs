/*
 * A set of on/off permissions attached to a role. The flags cover notes, user and employee lists,
 * office and personal details, addresses, phone and email, human resources, living situation,
 * alerts, next of kin, training, reviews, disabilities, consent and taxi information.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// Every flag defaults to false on a new instance, so a permission stays off until it is set to
    /// true.
    /// </summary>
    public class UserPermissionsEntity
    {
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// A virtual reference to the RoleEntity these flags belong to; this class has no separate
        /// role id property.
        /// </summary>
        [DataMember]
        public virtual RoleEntity Role { get; set; }

        /// <summary>
        /// The flags are independent: nothing here makes UpdateNotes or DeleteNotes imply
        /// ViewNotes, so each flag must be set on its own.
        /// </summary>
        [DataMember]
        public bool ViewUserList { get; set; }

        [DataMember]
        public bool ViewMakeANote { get; set; }

        [DataMember]
        public bool ViewNotes { get; set; }

        [DataMember]
        public bool AddUser { get; set; }

        /// <summary>
        /// Viewing employees and viewing clients are separate flags, and so are adding client notes
        /// and adding staff notes just below.
        /// </summary>
        [DataMember]
        public bool ViewAllEmployees { get; set; }

        [DataMember]
        public bool ViewAllClients { get; set; }

        [DataMember]
        public bool AddClientNotes { get; set; }

        [DataMember]
        public bool AddStaffNotes { get; set; }

        [DataMember]
        public bool DeleteNotes { get; set; }

        [DataMember]
        public bool UpdateNotes { get; set; }

        [DataMember]
        public bool ViewOfficeInformation { get; set; }

        [DataMember]
        public bool ViewPersonalInformation { get; set; }

        [DataMember]
        public bool ViewProfile { get; set; }

        /// <summary>
        /// Address, phone and email visibility are each split into a staff flag and a client flag.
        /// UpdateAddress, UpdatePhoneNumbers and UpdateEmail further down have no such split.
        /// </summary>
        [DataMember]
        public bool ViewStaffAddress { get; set; }

        [DataMember]
        public bool ViewClientAddress { get; set; }

        [DataMember]
        public bool ViewHumanResources { get; set; }

        [DataMember]
        public bool ViewLivingSituation { get; set; }

        [DataMember]
        public bool ViewStaffPhoneNumbers { get; set; }

        [DataMember]
        public bool ViewClientPhoneNumbers { get; set; }

        [DataMember]
        public bool ViewStaffEmailAddresses { get; set; }

        [DataMember]
        public bool ViewClientEmailAddresses { get; set; }

        /// <summary>
        /// These update flags each cover a single profile field and are set apart from the matching
        /// view flags.
        /// </summary>
        [DataMember]
        public bool UpdateUserId { get; set; }

        [DataMember]
        public bool UpdatePreferredName { get; set; }

        [DataMember]
        public bool UpdateLegalName { get; set; }

        [DataMember]
        public bool UpdatePhoneNumbers { get; set; }

        [DataMember]
        public bool UpdateEmail { get; set; }

        [DataMember]
        public bool UpdateProfile { get; set; }

        [DataMember]
        public bool UpdateAddress { get; set; }

        [DataMember]
        public bool UpdateHumanResources { get; set; }

        [DataMember]
        public bool UpdateLivingSituation { get; set; }

        /// <summary>
        /// Alert notes, next of kin, disabilities and consent follow a view and update pairing.
        /// Only next of kin and disabilities also have a delete flag.
        /// </summary>
        [DataMember]
        public bool UpdateAlertNote { get; set; }

        [DataMember]
        public bool ViewAlertNote { get; set; }

        [DataMember]
        public bool ViewNextOfKin { get; set; }

        [DataMember]
        public bool UpdateNextOfKin { get; set; }

        [DataMember]
        public bool DeleteNextOfKin { get; set; }

        [DataMember]
        public bool ViewTraining { get; set; }

        [DataMember]
        public bool ViewStaffReviews { get; set; }

        [DataMember]
        public bool ViewDisabilities { get; set; }

        [DataMember]
        public bool UpdateDisability { get; set; }

        [DataMember]
        public bool DeleteDisability { get; set; }

        [DataMember]
        public bool ViewConsent { get; set; }

        [DataMember]
        public bool UpdateConsent { get; set; }

        [DataMember]
        public bool ViewTaxiInformation { get; set; }

        /// <summary>
        /// ViewMyStaff and SendAlert have no matching update or delete flag.
        /// </summary>
        [DataMember]
        public bool ViewMyStaff { get; set; }

        [DataMember]
        public bool SendAlert { get; set; }
    }
}
