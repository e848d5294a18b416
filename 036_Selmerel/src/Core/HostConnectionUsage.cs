using Selmerel.Core;

namespace Selmerel.Core{
public enum HostConnectionUsage
{
    /// <summary>
    /// Each value is a bit, but the enum has no Flags attribute.
    /// </summary>
    None = 0,
    ReadNoWait = 1,
    WriteWait = 2,
    WriteNoWait = 4,
    ReadWait = 8,
    Priority = 16
}}
