/*
 * One section of a service agreement: a title, subheading and body text, a Center flag, and an
 * IsImage flag with an ImageId for image sections.
 */
namespace Raldalio.Entity.Entity
{
    public class ServiceAgreementBodyEntity
    {
        public ServiceAgreementBodyEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int ServiceAgreementId { get; set; }

        public ServiceAgreementEntity ServiceAgreement { get; set; }

        public int Id { get; set; }

        public string Body { get; set; }

        public string Title { get; set; }

        public string SubHeading { get; set; }

        public bool Center { get; set; }

        public bool IsImage { get; set; }

        /// <summary>
        /// A non-nullable int, so a text section still stores 0 here unless a value is set.
        /// </summary>
        public int ImageId { get; set; }
    }
}
