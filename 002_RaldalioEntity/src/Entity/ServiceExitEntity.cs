/*
 * Records a user's exit from service: the ReasonForExit value, the outcomes achieved, the exit
 * letter and exit dates, and notes.
 */
using System;
using Raldalio.Shared.Enums.User;

namespace Raldalio.Entity.Entity
{
    public class ServiceExitEntity
    {
        public int Id { get; set; }

        public int UserId { get; set; }
        public UserEntity User { get; set; }

        public ReasonForExit Reasons { get; set; }

        public string OutcomesAchieved { get; set; }

        /// <summary>
        /// Both dates are non-nullable, so an unset date is stored as default(DateTime).
        /// </summary>
        public DateTime ExitLetterSent { get; set; }

        public DateTime ExitDate { get; set; }

        public string Notes { get; set; }
    }
}
