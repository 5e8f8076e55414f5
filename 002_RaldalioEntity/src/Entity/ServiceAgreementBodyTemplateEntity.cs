/*
 * Template text for one body section under a title template. It has a name, a subheading, an Order
 * value and a Default flag, and belongs to a ServiceAgreementTitleTemplateEntity through TitleId.
 */
namespace Raldalio.Entity.Entity
{
    public class ServiceAgreementBodyTemplateEntity
    {
        public ServiceAgreementBodyTemplateEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public string Value { get; set; }

        public int TitleId { get; set; }

        public ServiceAgreementTitleTemplateEntity Title { get; set; }

        public bool Default { get; set; }

        public string SubHeading { get; set; }

        public int Order { get; set; }

        public string Name { get; set; }
    }
}
