/*
 * Search scopes, each tagged with a description attribute that holds its readable label.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public enum FindModes
    {
        [EnumDescription("Entire Project")]
        EntireProject,
        [EnumDescription("All Open Documents")]
        AllOpenDocument,
        [EnumDescription("Current Document")]
        CurrentDocument
    }
}
