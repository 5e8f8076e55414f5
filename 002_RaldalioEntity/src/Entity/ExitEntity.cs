/*
 * An exit record for a user. It holds the address, client name, NHI number, service type,
 * coordinators, exit reason, outcomes, comments and the key dates.
 */
using Raldalio.Shared.Enums.User;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class ExitEntity
    {
        public ExitEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        [Key]
        public int Id { get; set; }

        public int UserId { get; set; }
        [ForeignKey("UserId")]
        public UserEntity User { get; set; }


        public string Address { get; set; }

        public string ClientName { get; set; }

        public string NHINumber { get; set; }

        /// <summary>
        /// A navigation property with no key property declared in this class, so its foreign key is
        /// not visible here.
        /// </summary>
        public ServiceTypeEntity ServiceCode { get; set; }

        public string Coordinator { get; set; }

        public string DalrifenCoordinator { get; set; }


        public ReasonForExit ReasonsForExit { get; set; }

        public string OutcomesAchieved { get; set; }

        public string Comments { get; set; }


        /// <summary>
        /// These dates are nullable, so unset values stay null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? ExitLetterSent { get; set; }

        public DateTime? ExitDate { get; set; }

        public DateTime? ReferralDate { get; set; }
    }
}
