/*
 * Catalog entry metadata: namespace, version, short description, display name, artifact file type,
 * and per-key publish flags.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
	public interface ICatalogInfo : INamed
	{
		string Namespace { get; set; }
		string Version { get; set; }
		string ShortDescription { get; set; }
		string DisplayName { get; set; }
		FileType ArtifactFileType { get; set; }
		/// <summary>
		/// Unlike the single bool in ICanPublishToCatalog, this holds one bool per string key.
		/// </summary>
		List<SerialKeyValuePair<string, bool>> PublishToCatalog { get; set; }
	}
}
