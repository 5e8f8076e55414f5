/*
 * Models service agreements and the template types used alongside them. A ServiceAgreement belongs
 * to a user and a ServiceLine, records its author, status flags and hours, and owns lists of body
 * sections and signees. ServiceAgreementTitleTemplate groups ServiceAgreementBodyTemplate entries
 * under a title for a ServiceType, and each entry points back by TitleId. Signees point back to
 * their agreement, so that class keeps object references when serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DelegateDecompiler;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
using Raldalio.Shared.Enums.ServiceAgreement;
using Raldalio.Entity.Items;

namespace Raldalio.Entity.Items
{
	[DataContract]
	public class ServiceAgreement
	{
		public ServiceAgreement()
		{
			// As with ServiceDocument, DataContractSerializer skips this constructor, so
			// deserialized agreements hold only the Body and Signees the payload supplied.
			Body = new List<ServiceAgreementBody>();
			Signees = new List<ServiceAgreementSignee>();
		}

		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public int UserId { get; set; }
		[DataMember]
		public User User { get; set; }
		[DataMember]
		public int AuthorId { get; set; }
		[DataMember]
		public User Author { get; set; }
		[DataMember]
		public DateTime DateCreated { get; set; }
		/// <summary>
		/// Three separate status enums track overall, address and hours state on their own; nothing
		/// here derives one from another.
		/// </summary>
		[DataMember]
		public ServiceAgreementStatus Status { get; set; }
		[DataMember]
		public ServiceAgreementAddressStatus AddressStatus { get; set; }
		[DataMember]
		public ServiceAgreementHoursStatus HoursStatus { get; set; }
		[DataMember]
		public float SupportHours { get; set; }
		[DataMember]
		public float CoordinationHours { get; set; }
		[DataMember]
		public DateTime DateSigned { get; set; }
		[DataMember]
		public DateTime DateSubmitted { get; set; }
		/// <summary>
		/// Submitted is stored apart from DateSubmitted, so the date stays DateTime.MinValue until
		/// something sets it.
		/// </summary>
		[DataMember]
		public bool Submitted { get; set; }

		[DataMember]
		public int ServiceLineId { get; set; }
		[DataMember]
		public ServiceLine ServiceLine { get; set; }
		[DataMember]
		public List<ServiceAgreementBody> Body { get; set; }
		[DataMember]
		public List<ServiceAgreementSignee> Signees { get; set; }
	}

	public class ServiceAgreementBody
	{
		public ServiceAgreementBody()
		{
		}

		/// <summary>
		/// Sets only the owning agreement's id; Id stays 0 until assigned elsewhere.
		/// </summary>
		public ServiceAgreementBody(int agreementId)
		{
			this.ServiceAgreementId = agreementId;
		}

		/// <summary>
		/// Delegates to EntityHelper.ShallowCopyEntity; this class holds only ints, bools and
		/// strings, so no object can end up shared between copies.
		/// </summary>
		public ServiceAgreementBody Clone()
		{
			return EntityHelper.ShallowCopyEntity(this);
		}

		public int ServiceAgreementId { get; set; }
		public int Id { get; set; }
		public string Body { get; set; }
		public string Title { get; set; }
		public string SubHeading { get; set; }
		public bool Center { get; set; }

		/// <summary>
		/// IsImage and ImageId are independent properties; nothing here requires ImageId to be set
		/// when IsImage is true.
		/// </summary>
		public bool IsImage { get; set; }
		public int ImageId { get; set; }
	}

	[DataContract]
	public class ServiceAgreementBodyTemplate
	{
		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public string Value { get; set; }
		/// <summary>
		/// TitleId links the entry to its title template by id only, with no reference property;
		/// Order is a plain int, and the caller does any sorting.
		/// </summary>
		[DataMember]
		public int TitleId { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string SubHeading { get; set; }
		[DataMember]
		public int Order { get; set; }
	}

	/// <summary>
	/// IsReference = true makes DataContractSerializer write each signee once and emit references
	/// after that, which ends the agreement → signee → agreement loop instead of recursing.
	/// </summary>
	[DataContract(IsReference = true)]
	public class ServiceAgreementSignee
	{
		public ServiceAgreementSignee()
		{
		}

		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public int ServiceAgreementId { get; set; }
		[DataMember]
		public ServiceAgreement ServiceAgreement { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string Relationship { get; set; }
		[DataMember]
		public SigneeDocument Signature { get; set; }
		[DataMember]
		public DateTime DateTime { get; set; }
	}

	[DataContract]
	public class ServiceAgreementTitleTemplate
	{
		/// <summary>
		/// Body starts empty for objects created with new; as above, deserialization does not run
		/// this constructor.
		/// </summary>
		public ServiceAgreementTitleTemplate()
		{
			Body = new List<ServiceAgreementBodyTemplate>();
		}

		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public string Title { get; set; }
		[DataMember]
		public int ServiceTypeId { get; set; }
		[DataMember]
		public ServiceType ServiceType { get; set; }
		[DataMember]
		public ServiceAgreementType Type { get; set; }
		[DataMember]
		public int Order { get; set; }
		[DataMember]
		public List<ServiceAgreementBodyTemplate> Body { get; set; }
		/// <summary>
		/// AtEnd and Compulsary are plain flags; any placement or enforcement they stand for
		/// happens outside this class.
		/// </summary>
		[DataMember]
		public bool AtEnd { get; set; }

		[DataMember]
		public bool Compulsary { get; set; }

		/// <summary>
		/// Displays by Title, so a template with no Title shows null.
		/// </summary>
		public override string ToString()
		{
			return Title;
		}
	}
}
