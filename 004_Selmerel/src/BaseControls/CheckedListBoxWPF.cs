/*
 * Tree list box over CheckableItem nodes under a hidden root, whose children are the top-level
 * Items. Each row is a CheckBox bound two-way to IsSelected. A click therefore sets the item,
 * which calls back Item_PropertyChanged to raise SelectionChanged and ItemCheckedChanged. Paths
 * are joined with '.'.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Selmerel.Localization;
using QuaneniaSoftware.Windows.Controls.Grids;
using CheckBox = System.Windows.Controls.CheckBox;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;

namespace Selmerel.BaseControls;

public class CheckedListBoxWPF : TreeListBox
{
	public ObservableCollection<CheckableItem> Items => RootCheckableItem.Items;
	public event EventHandler<CheckableItemChangedEventArgs> ItemCheckedChanged;

	public CheckedListBoxWPF()
	{
		SetDataTemplate();
		ItemAdapter = new CheckedListBoxItemAdapter();
		IsRootItemVisible = false;
		PathSeparator = ".";
		// The root gets this list box as Parent, and AddItem passes it on, so items created
		// through it report changes here.
		RootItem = new CheckableItem(string.Empty, false, this);
	}

	public bool SupportsThreeState { get; set; }

	private void SetDataTemplate()
	{
		if (ItemTemplate != null) return;

		var dataTemplate = new DataTemplate();
		var dataTemplateElement = new FrameworkElementFactory(typeof(CheckBox));
		dataTemplateElement.SetBinding(ContentControl.ContentProperty, new Binding(nameof(CheckableItem.Text)));
		dataTemplateElement.SetBinding(ToggleButton.IsCheckedProperty,
			new Binding(nameof(CheckableItem.IsSelected)) { Mode = BindingMode.TwoWay });
		dataTemplateElement.SetValue(ToggleButton.IsThreeStateProperty, SupportsThreeState);
		dataTemplate.VisualTree = dataTemplateElement;
		ItemTemplate = dataTemplate;
	}
	public CheckableItem RootCheckableItem => RootItem as CheckableItem;

	public void AddItem(string value, bool isChecked, CheckableItem parent = null)
	{
		(parent ?? RootCheckableItem).AddItem(value, isChecked);
	}

	public void ExpandAll() => SetIsExpandedAll(Items, true);

	public void CollapseAll() => SetIsExpandedAll(Items, false);

	/// <summary>
	/// Works depth-first, children before their parent. Leaf items are skipped since they have
	/// nothing to expand.
	/// </summary>
	private void SetIsExpandedAll(IEnumerable<CheckableItem> items, bool value)
	{
		foreach (var item in items.Where(item => item.Items.Count > 0))
		{
			SetIsExpandedAll(item.Items, value);
			ItemAdapter.SetIsExpanded(this, item, value);
		}
	}

	/// <summary>
	/// Walks down one PathSeparator-delimited segment at a time, matching each level by the adapter's path.
	/// </summary>
	public CheckableItem GetItemByFullPath(string fullPath)
	{
		var item = RootCheckableItem;
		// Example: "A.B" finds the top-level child whose path is "A", then its child "B". A
		// missing segment makes the result null, and an empty string matches a child with empty
		// text.
		foreach (var segment in fullPath.Split(PathSeparator))
			item = item?.Items.FirstOrDefault(child => ItemAdapter.GetPath(this, child) == segment);
		return item;
	}

	public void RemoveItem(string value, CheckableItem parent = null)
	{
		// Looks among the direct children of the given parent, or of the root when none is given.
		var item = (parent ?? RootCheckableItem).Items.FirstOrDefault(item => item.Text == value);
		// Passing parent on removes the item from the same collection it was found in.
		RemoveItem(item, parent);
	}

	public void RemoveItem(CheckableItem item, CheckableItem parent = null)
	{
		if (item == null) return;
		(parent ?? RootCheckableItem).Items.Remove(item);
	}

	public void RemoveAllItems(CheckableItem parent = null)
	{
		(parent ?? RootCheckableItem).RemoveAllItems();
	}

	public void Item_PropertyChanged(object sender)
	{
		var e = new SelectionChangedEventArgs(SelectionChangedEvent, new List<object>(), new List<object>());//normally only dependency objects called in raise event, in this case, we did not care
		// SelectionChanged is raised with empty added and removed lists, so handlers learn only
		// that some check changed.
		RaiseEvent(e);
		ItemCheckedChanged?.Invoke(this, new CheckableItemChangedEventArgs { Item = (CheckableItem)sender });
	}

	/// <summary>
	/// Covers only top-level items, returned as their Text. CheckedItems instead walks the whole
	/// tree and returns the nodes.
	/// </summary>
	public IList SelectedItems => GetSelectedItems();

	private List<string> GetSelectedItems()
	{
		var ret = new List<string>();
		foreach (var item in Items)
		{
			if (item.IsSelected == true)
				ret.Add(item.Text);
		}
		return ret;
	}

	public List<CheckableItem> CheckedItems => RootCheckableItem.GetSelectedItems();

	public void CheckAllItems()
	{
		// For items created through AddItem, which carry this list box as Parent, each set
		// cascades to the descendants through SilentlySelectItem. UncheckAllItems works the same
		// way.
		foreach (var item in Items)
		{
			item.IsSelected = true;
		}
	}

	public bool GetItemChecked(CheckableItem item)
	{
		if (item == null) return false;

		return item.IsSelected == true;
	}

	public void SetItemChecked(CheckableItem item, bool selected)
	{
		if (item == null) return;

		item.IsSelected = selected;
	}

	public void UncheckAllItems()
	{
		foreach (var item in Items)
		{
			item.IsSelected = false;
		}
	}
}
