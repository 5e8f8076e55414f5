using System;
using Raldalio.Shared.Enums.Forms;

namespace Raldalio.Entity.Entity
{
    public class EmployeeAccidentFormEntity : FormsEntity
    {
        public DateTime DateOfAccident { get; set; }

        public DateTime TimeOfAccident { get; set; }

        public DateTime DateReported { get; set; }

        public DateTime TimeReported { get; set; }

        public string LocationOfAccident { get; set; }

        public string AddressOfAccident { get; set; }

        public string SupervisorsEmail { get; set; }

        public string EmployeesEmail { get; set; }

        public string DescriptionOfAccident { get; set; }

        public DateTime DateCeasedWork { get; set; }

        public float TimeLostToDate { get; set; }

        public float TimeLostAnticipatedOverall { get; set; }

        public bool WasMedicalTreatmentRequired { get; set; }

        public InjuryLocation LocationOfInjury { get; set; }

        public NatureofInjury NatureOfInjury { get; set; }

        public string NatureOfInjuryComments { get; set; }

        /// <summary>
        /// Keep the lower-case spelling, because other code binds to this exact property name.
        /// </summary>
        public string descriptionOfInjury { get; set; }

        /// <summary>
        /// Keep the spelling, because other code binds to this exact property name.
        /// </summary>
        public string EmployeeValitdion { get; set; }

        public string WhoSawTheAccidentHappen { get; set; }

        public string HowDidTheAccidentHappen { get; set; }

        public CauseOfAccident WhatCausedTheAccident { get; set; }

        public string HowToPreventRecurrence { get; set; }

        public FollowingActionTaken ActionTaken { get; set; }

        public bool WasACCWorkRelatedInjury { get; set; }
    }
}
