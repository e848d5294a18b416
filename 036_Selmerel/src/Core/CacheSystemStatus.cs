/*
 * Cache job states numbered implicitly from Current at 0 to Unavailable at 4, and each member
 * carries an EnumDescription string.
 */
namespace Selmerel.Core
{
    public enum CacheSystemStatus
    {
        [EnumDescription("Last cache job successfully completed")]
        Current,
        [EnumDescription("Last cache job ended in error")]
        Error,
        [EnumDescription("Cache job not started")]
        Disabled,
        [EnumDescription("Cache job in progress")]
        InProgress,
        [EnumDescription("Unavailable")]Unavailable,
    }
}
