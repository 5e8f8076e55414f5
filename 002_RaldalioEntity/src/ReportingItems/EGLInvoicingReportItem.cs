/*
 * Invoicing row for one client over a Start to End period, with an amount and the service claims
 * it covers.
 */
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Service;
using System;
using System.Collections.Generic;

namespace Raldalio.Entity.ReportingItems
{
	public class EGLInvoicingReportItem
	{
		public EGLInvoicingReportItem() { }
		public String ClientName { get; set; }
		public String NHINumber { get; set; }

		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public Double Amount { get; set; }

		public List<ServiceClaim> Claims { get; set; }

		/// <summary>
		/// Copies only Amount, ClientName, Start and End into a new EGLInvoiceHistory. NHINumber
		/// and Claims are not carried over.
		/// </summary>
		public EGLInvoiceHistory GetHistory()
		{
			return new EGLInvoiceHistory
			{
				Amount = Amount,
				ClientName = ClientName,
				Start = Start,
				End = End

			};
		}
	}
}
