/*
 * Five calendar units from Day as 0 to Year as 4.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum TimeUnit
    {
        Day,
        Week,
        Month,
        Quarter,
        Year,
    }
}
