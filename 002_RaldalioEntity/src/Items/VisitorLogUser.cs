using System;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// RaldalioId is nullable, so visitors need not be users. An unset SignOut reads as
    /// DateTime.MinValue.
    /// </summary>
    public class VisitorLogUser
    {
        public int Id { get; set; }
        public int? RaldalioId { get; set; }
        public string FullName { get; set; }
        public DateTime SignIn { get; set; }
        public DateTime SignOut { get; set; }
        public int CoordinatorId { get; set; }
        public User Coordinator { get; set; }
        public string Company { get; set; }
        public bool NeedsAssistance { get; set; }
    }
}
