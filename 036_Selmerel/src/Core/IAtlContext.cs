/*
 * Carries the query text, archive cache path and analytics context.
 */
namespace Selmerel.Core;

public interface IAtlContext
{
    public string Query { get; set; }
    public string ArchiveCachePath { get; set; }
    public IAnalyticsContext AnalyticsContext { get; set; }
}
