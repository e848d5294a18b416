namespace Selmerel.Core
{
    /// <summary>
    /// Levels increase with severity in steps of 10. Off is int.MaxValue, so a threshold of Off is
    /// above every other level.
    /// </summary>
    public enum LoggingLevel
    {
        Verbose = 10,
        Debug = 20,
        Info = 30,
        Error = 40,
        Off = int.MaxValue,
        Trouble = 42,
        Information = 43,
        Trace = 44,
        Normal = 45,
        None = 46,
        DebugSpecific = 47,
        All = 48,
        Custom = 49
    }
}
