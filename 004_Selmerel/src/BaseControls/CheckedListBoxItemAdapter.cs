/*
 * Maps CheckableItem onto TreeListBox's item protocol. Search text and path both come from Text,
 * children come from Items, and expansion is read from and written to IsExpanded. Any other item
 * falls through to the base adapter.
 */
using System.Collections;
using QuaneniaSoftware.Windows.Controls.Grids;

namespace Selmerel.BaseControls;

public class CheckedListBoxItemAdapter : TreeListBoxItemAdapter
{
	public override string GetSearchText(TreeListBox ownerControl, object item)
	{
		if (item is CheckableItem checkableItem)
		{
			return checkableItem.Text;
		}

		return base.GetSearchText(ownerControl, item);
	}

	public override bool GetIsExpanded(TreeListBox ownerControl, object item)
	{
		if (item is CheckableItem checkableItem)
		{
			return checkableItem.IsExpanded;
		}
		else
		{
			return base.GetIsExpanded(ownerControl, item);
		}
	}

	public override void SetIsExpanded(TreeListBox ownerControl, object item, bool value)
	{
		if (item is CheckableItem checkableItem)
		{
			checkableItem.IsExpanded = value;
		}
		// The base call runs for checkable items too, after their own flag is updated.
		base.SetIsExpanded(ownerControl, item, value);
	}

	public override IEnumerable GetChildren(TreeListBox ownerControl, object item)
	{
		if (item is CheckableItem checkableItem)
		{
			return checkableItem.Items;
		}

		return base.GetChildren(ownerControl, item);
	}

	public override string GetPath(TreeListBox ownerControl, object item)
	{
		if (item is CheckableItem checkableItem)
		{
			return checkableItem.FullPath;
		}

		return base.GetPath(ownerControl, item);
	}
}
