/*
 * Stores one named financial item whose kind is a FinancialInformationType and whose value is kept
 * as a string. Clone delegates to EntityHelper.ShallowCopyEntity.
 */
using Raldalio.Shared.Enums.Administration;

namespace Raldalio.Entity.Entity
{
    public class FinancialInformationEntity
    {
        public FinancialInformationEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity<FinancialInformationEntity>(this);
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public FinancialInformationType Type { get; set; }
        public string Value { get; set; }
    }
}
