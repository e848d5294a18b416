/*
 * Diagnostic test timing; Both is its own value 2, not a flag combination, and carries no label.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum DiagnosticsType
    {
        [EnumDescription("Pre-estimation Test")]
        PreEstimation,
        [EnumDescription("Post-estimation Test")]
        PostEstimation,
        Both,
    }
}
