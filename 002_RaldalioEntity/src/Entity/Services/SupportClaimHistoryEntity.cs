/*
 * Declares a class with one property, id, which has no access modifier and so is private to the
 * class.
 */
using Raldalio.Shared.Enums.Service;

namespace Raldalio.Entity.Entity.Services
{
    public class SupportClaimHistoryEntity
    {
        int id { get; set; }
    }
}
