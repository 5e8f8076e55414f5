/*
 * Stores how payments are made: bank account and account name, particulars, code and reference, a
 * rate and a frequency, GST registration, and an optional IRD deduction with its own percentage,
 * code and particulars. It links to two users, User and Contractor, each by an id and a reference.
 * ToString builds a display label, falling back from Name to the Contractor's details.
 */
using Raldalio.Shared.Enums.Service;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
	[Serializable, DataContract]
	public class PaymentInformation
	{
		public PaymentInformation()
		{
		}

		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public DateTime DateCreated { get; set; }
		[DataMember]
		public int UserId { get; set; }
		[DataMember]
		public User User { get; set; }
		[DataMember]
		public int ContractorId { get; set; }
		[DataMember]
		public User Contractor { get; set; }
		[DataMember]
		public string BankAccount { get; set; }
		[DataMember]
		public string BankAccountName { get; set; }
		[DataMember]
		public string Particulars { get; set; }
		[DataMember]
		public string Code { get; set; }
		[DataMember]
		public string Reference { get; set; }
		[DataMember]
		public float Rate { get; set; }
		[DataMember]
		public bool PayDirect { get; set; }
		[DataMember]
		public bool GSTRegistered { get; set; }
		[DataMember]
		public Shared.Enums.Service.Frequency Frequency { get; set; }
		[DataMember]
		public FundingPurpose FundingPurpose { get; set; }
		[DataMember]
		public bool PayIRD { get; set; }
		[DataMember]
		public float IRDPercentage { get; set; }
		[DataMember]
		public string IRDCode { get; set; }
		[DataMember]
		public PaymentInformationType Type { get; set; }
		[DataMember]
		public bool Archive { get; set; }
        [DataMember]
        public string IRDParticulars { get; set; }

		public override string ToString()
		{
			// A blank or whitespace-only Name needs Contractor loaded, or the access below throws
			// NullReferenceException; a user whose UserType is not Contractor is labelled by
			// FullName, a contractor by CompanyName.
			if (string.IsNullOrWhiteSpace(Name))
			{
				if (Contractor.UserType != Shared.Enums.User.UserType.Contractor)
					return Contractor.FullName;

				return Contractor.CompanyName;
			}

			return Name;
		}
	}
}
