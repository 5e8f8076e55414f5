/*
 * Plain audit row with no contract attributes. Gender and Zone are nullable enums, and Age is
 * text.
 */
using System;
using Raldalio.Shared.Enums.User;

namespace Raldalio.Entity.ReportingItems
{
	public class AuditReportItem
	{
		public String ClientName { get; set; }
		public Gender? Gender { get; set; }
		public String Disability { get; set; }
		public String Age { get; set; }
		public Zone? Zone { get; set; }
	}
}
