namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// The kinds of schedule a scheduled job reports through its ScheduleType text; each name is that
    /// text.
    /// </summary>
    public enum ScheduleType
    {
        Temporal,
        FileDrop,
        RealTime,
        Continuous,
        AS2
    }
}
