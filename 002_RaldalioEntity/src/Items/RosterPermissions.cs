using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Roster flag set of one Role; a flag left false denies the action.
    /// </summary>
    [Serializable, DataContract]
    public class RosterPermissions
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public bool AcceptAllAppointments { get; set; }

        [DataMember]
        public bool AcceptOtherAppointments { get; set; }

        [DataMember]
        public bool AcceptOwnAppointments { get; set; }

        [DataMember]
        public bool DeleteAppointments { get; set; }

        [DataMember]
        public bool EditLastPayrollPeriod { get; set; }

        [DataMember]
        public bool GenerateMasterTimesheetReport { get; set; }

        [DataMember]
        public bool GenerateTimesheetReport { get; set; }

        [DataMember]
        public bool UpdateAppointments { get; set; }

        [DataMember]
        public bool UpdateUnclaimedAppointments { get; set; }

        [DataMember]
        public bool ViewInternalNotes { get; set; }

        [DataMember]
        public bool ViewUnclaimedAppointments { get; set; }

        [DataMember]
        public bool GenerateAllCoordinatorReports { get; set; }

        [DataMember]
        public bool GenerateCoordinatorReport { get; set; }

        [DataMember]
        public bool GenerateMultiRoster { get; set; }

        [DataMember]
        public bool LockAppointments { get; set; }

        [DataMember]
        public bool ViewMultiverse { get; set; }

        [DataMember]
        public bool ViewRoster { get; set; }
    }
}
