/*
 * Wraps a persisted string-to-bytes dictionary so its existence check resolves the backing file
 * through the supplied file context instead of the plain path.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class ArchiveDict : PersistedDictionary<string, byte[]>
{
	public IFileContext FileContext { get; init; }

	public ArchiveDict(string filePath, bool isCaseSensitive = true, int commitCount = 1000, bool isExclusive = true, bool isReadOnly = false)
		: base(filePath, isCaseSensitive, commitCount, isExclusive, isReadOnly)
	{
	}

	protected override bool FileExists()
	{
		return Selmerel.Core.FilePath.FileExists(base.FilePath, FileContext);
	}
}
