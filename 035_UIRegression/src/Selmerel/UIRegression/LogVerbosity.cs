namespace Selmerel.UIRegression
{
    /// <summary>
    /// Detail level of a log message: Level0 is the run summary, Level1 each test case, Level2 the
    /// driver and application steps, Level3 the finest detail.
    /// </summary>
    public enum LogVerbosity
    {
        Level0,
        Level1,
        Level2,
        Level3
    }
}
