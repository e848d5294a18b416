/*
 * Enumerates three ways to obtain a REST output layout; each member's Description attribute holds
 * its display wording.
 */
using System.ComponentModel;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum RestOutputLayoutBuildingMethod
    {
        [Description("Store Json Output")]
        UseSampleText,
        [Description("From JSON Schema")]
        FromXsd,
        [Description("Build Layout From Sample Json")]
        RunRequest,
    }
}
