/*
 * Flat set of permission flags for one Role, each a bool for one view, add, update or delete
 * action on users, notes, contact details, HR, disabilities, consent and more. The flags are
 * independent: nothing here makes an Update flag imply its View flag.
 */
using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.User;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract]
    public class UserPermissions
    {
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Role is the only virtual member, so a subclass may override it.
        /// </summary>
        [DataMember]
        public virtual Role Role { get; set; }

        /// <summary>
        /// Every flag defaults to false on a new instance. DataContractSerializer also leaves a
        /// flag false when it is missing from the payload, so an absent permission is never
        /// granted.
        /// </summary>
        [DataMember]
        public bool ViewUserList { get; set; }

        [DataMember]
        public bool ViewMakeANote { get; set; }

        [DataMember]
        public bool ViewNotes { get; set; }

        [DataMember]
        public bool AddUser { get; set; }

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
        /// Address, phone and email viewing are split between staff and clients, so each can be
        /// allowed separately.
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
        /// Update flags cover single fields or sections, from user id and names through profile,
        /// address, HR and living situation.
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
        /// The alert note has both an update and a view flag, and SendAlert further down is a
        /// separate right.
        /// </summary>
        [DataMember]
        public bool UpdateAlertNote { get; set; }
        [DataMember]
        public bool ViewAlertNote { get; set; }
       
        /// <summary>
        /// Next of kin and disabilities each have view, update and delete flags, while consent
        /// below has only view and update.
        /// </summary>
        [DataMember]
        public bool ViewNextOfKin { get; set; }
        [DataMember]
        public bool UpdateNextOfKin { get; set; }
        [DataMember]
        public bool DeleteNextOfKin { get; set; }

        /// <summary>
        /// Training, staff reviews and taxi information are view-only, with no matching update
        /// flags.
        /// </summary>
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
        /// ViewMyStaff and SendAlert stand outside the view, update and delete groups above.
        /// </summary>
        [DataMember]
        public bool ViewMyStaff { get; set; }
        [DataMember]
        public bool SendAlert { get; set; }
    }
}
