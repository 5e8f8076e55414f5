/*
 * A taxi company with a name and phone number, referenced by TaxiInformationEntity through
 * TaxiCompanyId.
 */
namespace Raldalio.Entity.Entity
{
    public class TaxiCompanyEntity
    {
        public TaxiCompanyEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string PhoneNumber { get; set; }
    }
}
