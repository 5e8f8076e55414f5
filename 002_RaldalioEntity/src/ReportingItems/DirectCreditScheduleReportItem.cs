/*
 * Data-contract row for a direct-credit schedule line, pairing client and contractor names with
 * bank account numbers, an amount and particular, code and reference texts.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class DirectCreditScheduleReportItem
	{
		[DataMember]
		public String ClientName { get; set; }
		[DataMember]
		public String ContractorName { get; set; }
		[DataMember]
		public String DirectCredit { get; set; }
		[DataMember]
		public DateTime ProcessingDate { get; set; }
		[DataMember]
		public String RenaissanceBankAccountNumber { get; set; }
		[DataMember]
		public float Amount { get; set; }
		[DataMember]
		public String Particular { get; set; }
		[DataMember]
		public String Code { get; set; }
		[DataMember]
		public String Reference { get; set; }
		[DataMember]
		public String ContractorBankAccountNumber { get; set; }
		[DataMember]
		public String CICLCR { get; set; }
		/// <summary>
		/// BlankColumn and BlankColumn2 are serialized like every other member, so removing or
		/// renaming them changes the contract's member set.
		/// </summary>
		[DataMember]
		public String BlankColumn { get; set; }

		[DataMember]
		public String BlankColumn2 { get; set; }

		[DataMember]
		public String BankAccountName { get; set; }
	}
}
