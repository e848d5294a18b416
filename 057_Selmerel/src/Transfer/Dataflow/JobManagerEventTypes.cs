/*
 * Job event flags; None is 0 and All combines the five events into 31, so any subset can be tested
 * bitwise.
 */
using System;

namespace Selmerel.Transfer.Dataflow
{
    [Flags]
    public enum JobManagerEventTypes
    {
        None = 0,
        CouldNotStart = 1,
        Started = 2,
        EndedSuccessfully = 4,
        TerminatedWithError = 8,
        AbortedByUser = 16,
        All = CouldNotStart | Started | EndedSuccessfully | TerminatedWithError | AbortedByUser
    }
}
