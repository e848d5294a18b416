/*
 * Holds an ATL query, its archive cache path and an analytics context.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Parser;

[Serializable]
public class AtlContext : IAtlContext
{
	public string Query { get; set; }
	public string ArchiveCachePath { get; set; }

	public AtlContext(string query, string path = "")
	{
		Query = query;
		// An empty path falls back to the current project archive's path, which may be null.
		ArchiveCachePath = string.IsNullOrEmpty(path) ? 
			JaldaLinContext.ProjectController?.GetArchive()?.Path : path;
	}

	public IAnalyticsContext AnalyticsContext { get; set; }
}
