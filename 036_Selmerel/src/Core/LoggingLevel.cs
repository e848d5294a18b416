/*
 * Values are spaced apart, so comparing levels by number orders them. Custom is 49, between Error
 * (40) and Off (int.MaxValue), even though it is declared last.
 */
namespace Selmerel.Core
{
    public enum LoggingLevel
    {
        Verbose = 10,
        Debug = 20,
        Info = 30,
        Error = 40,
        Off = int.MaxValue,
        Custom = 49
    }
}
