/*
 * Extends ServiceLineDocument with the fields recorded when a client exits: exit date, reason,
 * outcomes achieved and the date a letter was sent.
 */
using Raldalio.Shared.Enums.User;
using System;

namespace Raldalio.Entity.Items
{
    public class ExitDocument : ServiceLineDocument
    {
        public ExitDocument()
        {

        }

        public DateTime ExitDate { get; set; }
        public ReasonForExit ReasonForExit { get; set; }
        public string OutcomesAchieved { get; set; }
        public DateTime LetterSent { get; set; }
    }
}
