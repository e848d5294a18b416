using System.ComponentModel;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// FromXsd is described as "From JSON Schema"; NoLayout is "No Input Schema".
    /// </summary>
    public enum RestInputLayoutBuildingMethod
    {
        [Description("Store Json Body")]
        UseSampleText,
        [Description("From JSON Schema")]
        FromXsd,
        [Description("No Input Schema")]
        NoLayout,
        ManualLayoutDesign
    }
}
