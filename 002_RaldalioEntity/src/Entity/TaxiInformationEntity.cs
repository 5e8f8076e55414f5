/*
 * A user's taxi account with one company: an account number, a reference and a note. UserId and
 * TaxiCompanyId are each paired with the referenced object.
 */
namespace Raldalio.Entity.Entity
{
    public class TaxiInformationEntity
    {
        public TaxiInformationEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int UserId { get; set; }

        public UserEntity User { get; set; }

        public string Reference { get; set; }

        public string AccountNumber { get; set; }

        public string Note { get; set; }

        public int TaxiCompanyId { get; set; }

        public TaxiCompanyEntity TaxiCompany { get; set; }
    }
}
