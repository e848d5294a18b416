/*
 * Immutable name and value pair built by NameValues and shown compactly in the debugger.
 */
using System.Diagnostics;

namespace Selmerel.Core
{
    [DebuggerDisplay("\"{Key}\" {Value}")]
    public record DataPrepCDataObjectKvDto(string Key, object Value);
}
