/*
 * A section title template for agreements of one service type and ServiceAgreementType. It owns
 * its body templates and carries an Order, an AtEnd flag, a Compulsory flag and a progress-note
 * string.
 */
using System.Collections.Generic;
using Raldalio.Shared.Enums.ServiceAgreement;

namespace Raldalio.Entity.Entity
{
    public class ServiceAgreementTitleTemplateEntity
    {
        public ServiceAgreementTitleTemplateEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// Body starts as an empty list, so body templates can be added without a null check.
        /// </summary>
        public ServiceAgreementTitleTemplateEntity()
        {
            Body = new List<ServiceAgreementBodyTemplateEntity>();
        }

        public int Id { get; set; }

        public int Order { get; set; }

        public string Title { get; set; }

        public int ServiceTypeId { get; set; }

        public ServiceTypeEntity ServiceType { get; set; }

        public ServiceAgreementType Type { get; set; }

        /// <summary>
        /// Declared as List, whereas ServiceAgreementEntity.Body is declared as ICollection.
        /// </summary>
        public List<ServiceAgreementBodyTemplateEntity> Body { get; set; }

        public bool AtEnd { get; set; }

        public string ProgressNote { get; set; }

        public bool Compulsory { get; set; }
    }
}
