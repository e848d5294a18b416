/*
 * Display options for a tree view: icons for header, collection, referenced, element and attribute
 * items, plus flags that control whether data type and size are shown.
 */
using System.Drawing;

namespace Selmerel.TransferControls
{
	internal interface ITreeViewInfo
	{
		Icon HeaderIcon { get; set; }
		Icon CollectionIcon { get; set; }
		Icon ReferencedIcon { get; set; }
		Icon ElementIcon { get; set; }
		Icon AttributeIcon { get; set; }

		bool ShowDataType { get; set; }
		bool ShowSize { get; set; }
	}
}
