/*
 * Named financial value with a FinancialInformationType. Value is kept as text whatever the type,
 * and the class has no data contract attributes.
 */
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.Administration;
using System;

namespace Raldalio.Entity.Items
{
    public class FinancialInformation
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public FinancialInformationType Type { get; set; }

        public String Value { get; set; }
    }
}
