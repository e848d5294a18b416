#nullable enable

namespace Selmerel.Core;

public interface IAnalyticsContext
{
    
    /// <summary>
    /// Represents the currently processed Chart / Data Grid name
    /// </summary>
    public string? ActionName { get; set; }
}
