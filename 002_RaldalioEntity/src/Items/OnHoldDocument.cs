/*
 * Extends ServiceLineDocument with the start and end dates of an on-hold period.
 */
using System;

namespace Raldalio.Entity.Items
{
    public class OnHoldDocument : ServiceLineDocument
    {
        public OnHoldDocument()
        {

        }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
