/*
 * Filter entry backed by an array of file types, producing wildcard patterns and display text
 * through FileType extension methods.
 */
using Selmerel.Core;
using System.Linq;

namespace Selmerel.WindowsControls;

public class FileFilterItemFileTypeWPF : FileFilterItemBaseWPF
{
	private readonly FileType[] _FileTypes;

	public FileFilterItemFileTypeWPF(params FileType[] fileType)
	{
		_FileTypes = fileType;
	}

	protected override FileType[] FileTypes
	{
		get
		{
			return _FileTypes;
		}
	}

	public FileType[] GetFilterType()
	{
		return _FileTypes;
	}

	protected override string[] GetWildCardString()
	{
		return _FileTypes.GetWildCardStrings().ToArray();
	}

	public override string ToString()
	{
		// For the lone All type, only the text before the first '|' of the filter string is shown.
		if(_FileTypes.Length == 1 && _FileTypes[0] == FileType.All)
			return _FileTypes.GetFilterString().Split('|')[0];

		return _FileTypes.GetFilterString();
	}
}
