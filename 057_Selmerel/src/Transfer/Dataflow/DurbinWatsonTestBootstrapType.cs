/*
 * Durbin-Watson bootstrap choice, normal or resample, with capitalized display labels.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum DurbinWatsonTestBootstrapType
    {
        [EnumDescription("Normal")]
        normal,
        [EnumDescription("Resample")]
        resample
    }
}
