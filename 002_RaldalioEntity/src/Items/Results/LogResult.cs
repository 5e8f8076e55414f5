/*
 * Declares an internal result class that has no members.
 */
using Raldalio.Entity.Entity;

namespace Raldalio.Entity.Items.Results
{
    class LogResult
    {

    }
}
