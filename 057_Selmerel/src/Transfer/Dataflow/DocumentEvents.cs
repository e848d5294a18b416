/*
 * Document lifecycle flags; None is 1, not 0, PreRunning equals Loading at 2, and the bit 32 is
 * unused.
 */
using System;

namespace Selmerel.Transfer.Dataflow
{
    [Flags]
    public enum DocumentEvents
    {
        None = 1, 
        Loading = 2, Loaded = 4,
        Saving = 8, Saved = 16,
        Running = 64,
        RegressionBaseline = 128, RegressionCurrent = 256,
        Preview = 512,
        MetaBuilding = 1024, ParameterResolving = 2048,
        PreRunning = Loading, 
        ProcessingComleted = 32768
    }
}
