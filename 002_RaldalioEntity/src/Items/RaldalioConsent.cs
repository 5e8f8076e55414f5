/*
 * Three consent records, each tied to a user. RaldalioConsent names a consenting person with
 * relationship, organisation, date added and withdrawal date. MediaConsent stores a TypeOfConsent
 * with a date and a withdrawal date. NoConsent names a person and relationship with a date but no
 * withdrawal date. Each has an explicit empty constructor, an Id, a UserId and a User navigation
 * property.
 */
using Raldalio.Shared.Enums.Consent;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class RaldalioConsent
    {
        /// <summary>
        /// The constructor sets nothing, so every date starts at DateTime.MinValue and every string
        /// at null.
        /// </summary>
        public RaldalioConsent() { }

        #region Data Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public DateTime DateAdded { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Relationship { get; set; }

        [DataMember]
        public string Organisation { get; set; }

        [DataMember]
        public DateTime DateWithdrawn { get; set; }

        #endregion Data Properties
    }

    [Serializable]
    [DataContract]
    public class MediaConsent
    {
        public MediaConsent() { }

        #region Data Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User User { get; set; }

        /// <summary>
        /// MediaConsent uses Date where RaldalioConsent uses DateAdded.
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public TypeOfConsent Type { get; set; }

        /// <summary>
        /// Same as RaldalioConsent.DateWithdrawn: it defaults to DateTime.MinValue when unset.
        /// </summary>
        [DataMember]
        public DateTime DateWithdrawn { get; set; }

        #endregion Data Properties
    }

    [Serializable]
    [DataContract]
    public class NoConsent
    {
        public NoConsent() { }

        #region Data Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User User { get; set; }

        /// <summary>
        /// NoConsent has this single Date and no DateWithdrawn, so it holds no field for a later
        /// withdrawal.
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Relationship { get; set; }

        /// <summary>
        /// Spelled Organization here and Organisation on RaldalioConsent, so the two carry
        /// different contract names.
        /// </summary>
        [DataMember]
        public string Organization { get; set; }

        #endregion Data Properties
    }
}
