/*
 * Commands that replace the selected date or time columns of a fact table with a relationship to
 * the built-in date or time dimension. The base class gathers the selected element paths, checks
 * that they all come from one fact table that allows adding and removing those elements, and
 * derives the element names. Each subclass adds its document-specific feasibility check and then
 * asks the data model document to create the relationship in the current diagram view.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;

public abstract class DataModelBrowserReplaceWithBuiltinDimension : DataModelBrowserCommandBase
{
	/// <summary>
	/// The &amp;&amp; chain short-circuits in order. Table and selection checks come before
	/// EnsureSameTable, which indexes SelectedItems[0], and before CanAddRemoveElements.
	/// </summary>
	public override bool Enabled => Table != null && ((DataModelItemDataEntityTable)Table).EntityType == DataModelEntityType.Fact && BrowserBaseControl.Tree.SelectedItems.Count > 0 && EnsureSameTable() && ((DataModelItemDataEntityTable)Table).CanAddRemoveElements(ObjectPaths);

	public override bool PopupEnabled => Enabled;

	/// <summary>
	/// Recomputed from the current selection on every read; there is no cached copy.
	/// </summary>
	public string[] ObjectPaths => ExtractObjectPaths();

	public List<string> ElementNames => ExtractElementNamesFromPaths();

	public string[] ExtractObjectPaths()
	{
		List<string> list = new List<string>();
		// The foreach casts each selected item to ElementNode.
		foreach (TransferFlowUI.ElementNode selectedItem in BrowserBaseControl.Tree.SelectedItems)
		{
			list.Add(selectedItem.FullPath);
		}
		return list.ToArray();
	}

	public List<string> ExtractElementNamesFromPaths()
	{
		List<string> list = new List<string>();
		string[] objectPaths = ObjectPaths;
		foreach (string text in objectPaths)
		{
			// Takes the second dot-separated segment, e.g. "Sales.OrderDate" gives "OrderDate".
			list.Add(text.Split('.')[1]);
		}
		return list;
	}

	/// <summary>
	/// Compares the first path segment of every selected item with that of the first selected item.
	/// For example, "Sales.A" and "Sales.B" pass, while adding "Orders.C" fails.
	/// </summary>
	public bool EnsureSameTable()
	{
		foreach (TreeViewItem selectedItem in BrowserBaseControl.Tree.SelectedItems)
		{
			if (((TransferFlowUI.ElementNode)selectedItem).FullPath.Split('.')[0] != (BrowserBaseControl.Tree.SelectedItems[0] as TreeViewNode)?.FullPath?.Split('.')[0])
			{
				return false;
			}
		}
		return true;
	}
}

public class DataModelBrowserReplaceWithDateDimRelationship : DataModelBrowserReplaceWithBuiltinDimension
{
	/// <summary>
	/// Adds the document's own date-dimension check, passing the table name and the derived element
	/// names.
	/// </summary>
	public override bool PopupEnabled => base.PopupEnabled && ((DataModelDocument)Document).CanCreateDateDimRelationship(((DataModelItemDataEntityTable)Table).Name, ElementNames);

	public DataModelBrowserReplaceWithDateDimRelationship()
	{
		base.Descriptor = Localizable.Commands.DataModelElementReplaceWithDateDimRelationship;
	}

	protected override void Perform()
	{
		// If DataModelDocumentBase is null, the null-conditional call skips creation.
		DataModelDocument dataModelDocument = (DataModelDocument)DataModelDocumentBase;
		dataModelDocument?.CreateDateDimRelationship(Table.Name, ElementNames, DiagramView.Name, Localizable.Strings.ConnectToDateDimension);
	}
}

public class DataModelBrowserReplaceWithTimeDimRelationship : DataModelBrowserReplaceWithBuiltinDimension
{
	/// <summary>
	/// Adds the document's own time-dimension check, passing the table name and the derived element
	/// names.
	/// </summary>
	public override bool PopupEnabled => base.PopupEnabled && ((DataModelDocument)Document).CanCreateTimeDimRelationship(((DataModelItemDataEntityTable)Table).Name, ElementNames);

	public DataModelBrowserReplaceWithTimeDimRelationship()
	{
		base.Descriptor = Localizable.Commands.DataModelElementReplaceWithTimeDimRelationship;
	}

	protected override void Perform()
	{
		DataModelDocument dataModelDocument = (DataModelDocument)DataModelDocumentBase;
		// Same flow as the date variant, but creates a time-dimension relationship with its own
		// caption.
		dataModelDocument?.CreateTimeDimRelationship(Table.Name, ElementNames, DiagramView.Name, Localizable.Strings.ConnectToTimeDimension);
	}
}
