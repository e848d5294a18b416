/*
 * Log builder that also carries authentication log data.
 */
namespace Selmerel.Core;

public interface IAuthLogBuilder : ILogBuilder
{
    AuthLogData AuthData { get; set; }
}
