/*
 * Turns a filter entry into wildcard patterns; any set containing FileType.All yields just "*",
 * otherwise the subclass decides.
 */
using Selmerel.Core;
using System.Linq;

namespace Selmerel.WindowsControls;

public abstract class FileFilterItemBaseWPF
{
	public string[] GetFilter()
	{
		if (FileTypes.Contains(FileType.All))
			return ["*"];
		return GetWildCardString();
	}

	protected abstract FileType[] FileTypes { get; }

	protected abstract string[] GetWildCardString();
}
