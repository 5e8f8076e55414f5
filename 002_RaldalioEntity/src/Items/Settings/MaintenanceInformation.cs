/*
 * Describes a maintenance window from Start to End, with a mode, a message and a colour held as an
 * int.
 */
using System;

namespace Raldalio.Entity.Items.Settings
{
    public class MaintenanceInformation
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public Shared.Enums.Settings.MaintenanceMode MaintenanceMode { get; set; }
        public string Message { get; set; }
        public int Color { get; set; }
    }
}
