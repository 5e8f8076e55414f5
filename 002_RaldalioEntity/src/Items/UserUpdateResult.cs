/*
 * Reports the outcome of a user save: a success flag, the affected id, error text and a suggested
 * UserId.
 */
namespace Raldalio.Entity.Items
{
    public class UserUpdateResult
    {
        public bool Success { get; set; }
        public int? Id { get; set; }
        public string ErrorMessage { get; set; }
        public string SuggestedUserId { get; set; }
    }
}
