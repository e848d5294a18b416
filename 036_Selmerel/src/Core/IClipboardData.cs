/*
 * Clipboard payload: a file path, a layout meta object, and whether it is a layout child.
 */
using System.Xml.Serialization;

namespace Selmerel.Core
{
	public interface IClipboardData
	{
		string FilePath { get; set; }

		IMetaObject Layout { get; set; }

		bool IsLayoutChild { get; set; }
	}
}
