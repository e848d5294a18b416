/*
 * Clipboard payload holding a file path, a layout and whether it is a child layout.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	class ClipboardData : IClipboardData
	{
		public string FilePath { get; set; }

		public IMetaObject Layout { get; set; }

		public bool IsLayoutChild { get; set; }
	}
}
