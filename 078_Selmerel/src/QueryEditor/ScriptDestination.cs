/*
 * Where generated script goes; two members have display descriptions.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public enum ScriptDestination
    {
        [EnumDescription("Current Window")]
        CurrentWindow,

        [EnumDescription("New Window")]
        NewWindow,
        Clipboard,
        File
    }
}
