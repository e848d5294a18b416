using Selmerel.Core;
using System;

namespace Selmerel.Parsers.Atl;

[Serializable]
public class AtlContext : IAtlContext
{
    public AtlContext(string query, string path = "")
    {
        Query = query;
        // A null or empty path falls back to the current project's archive path, which may itself
        // be null when no project or archive is open.
        ArchiveCachePath = String.IsNullOrEmpty(path) ? JaldaLinContext.ProjectController?.GetArchive()?.Path : path;
    }

    /// <summary>
    /// ATL Script from ATL file
    /// </summary>
    public string Query { get; set; }

    /// <summary>
    /// Used for caching only
    /// </summary>
    public string ArchiveCachePath { get; set; }

    /// <summary>
    /// Analytics Context for distributed processing
    /// </summary>
    public IAnalyticsContext AnalyticsContext { get; set; }
}
