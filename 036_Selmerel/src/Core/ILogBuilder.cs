namespace Selmerel.Core;

/// <summary>
/// Gathers what one API call logs; the log queue turns it into an ApiClientLogItem when it is
/// written.
/// </summary>
public interface ILogBuilder
{
}
