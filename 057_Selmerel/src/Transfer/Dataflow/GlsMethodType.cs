/*
 * GLS estimation method, REML (value 0, the default) or ML.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum GlsMethodType
    {
        REML,
        ML
    }

}
