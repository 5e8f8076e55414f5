/*
 * FFS invoice report line and its appointment links. Each line carries the billing fields also
 * found on FFSInvoiceHistory, plus review data: an include flag, a difference, raw volume, rate
 * and a check tooltip. FFSInvoiceReportLineAppointment joins a line to an appointment through
 * LineId and AppointmentId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class FFSInvoiceReportLine
    {
        [DataMember] public int Id { get; set; }

        [DataMember] public int InvoiceReportId { get; set; }

        [DataMember] public string InvId { get; set; }

        [DataMember] public int LineId { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public string NHI { get; set; }

        [DataMember] public string ServiceId { get; set; }

        [DataMember] public double Volume { get; set; }

        [DataMember] public DateTime ServiceStart { get; set; }

        [DataMember] public DateTime ServiceEnd { get; set; }

        [DataMember] public double LineTotal { get; set; }

        [DataMember] public double WeeklyPlanned { get; set; }

        [DataMember] public double TimesheetHours { get; set; }

        /// <summary>
        /// Unlike on FFSInvoiceHistory, PreviouslyInvoiced is a DataMember here and is serialized.
        /// </summary>
        [DataMember] public double PreviouslyInvoiced { get; set; }

        [DataMember] public bool RequiresCheck { get; set; }

        [DataMember] public bool IncludeInInvoice { get; set; }

        [DataMember] public double Difference { get; set; }

        /// <summary>
        /// RawVolume, ClientId and ServiceDocumentId are hidden from property grids and generated
        /// grid columns, but they still serialize.
        /// </summary>
        [DataMember] [Browsable(false)] public double RawVolume { get; set; }

        [DataMember] public double Rate { get; set; }

        [DataMember] public string RequiresCheckTooltip { get; set; }

        /// <summary>
        /// Starts empty on construction only; a deserialized line gets what the data holds, or null
        /// if absent.
        /// </summary>
        [DataMember] public List<FFSInvoiceReportLineAppointment> LineAppointments { get; set; } = new List<FFSInvoiceReportLineAppointment>();

        [DataMember] [Browsable(false)] public int ClientId { get; set; }

        [DataMember] [Browsable(false)] public int ServiceDocumentId { get; set; }

    }

    /// <summary>
    /// Join row between a report line and an appointment. AppointmentId and Appointment are set
    /// independently, so a loaded Appointment need not match the id.
    /// </summary>
    [DataContract]
    public class FFSInvoiceReportLineAppointment
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public int LineId { get; set; }
        [DataMember] public int AppointmentId { get; set; }
        [DataMember] public Appointment Appointment { get; set; }
    }
}
