namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a step whose general options (record errors, auto-log, sort optimization) are shown
    /// disabled.
    /// </summary>
    public interface IDisableGeneralOptions
    {
    }
}
