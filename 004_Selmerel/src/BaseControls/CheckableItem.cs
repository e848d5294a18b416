/*
 * Node of a checkable tree. A leaf reports its stored flag, while a node with children derives
 * IsSelected from them. Setting IsSelected inside a CheckedListBoxWPF pushes the value down the
 * subtree and reports the change to that list box. Every ancestor then re-raises its IsSelected
 * change so bound check boxes refresh. Children made by AddItem inherit the owning control and
 * link back through ParentItem.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Selmerel.Localization;

namespace Selmerel.BaseControls;

public class CheckableItem : INotifyPropertyChanged
{
	public string ImageSource { get; set; } = Localizable.Images.Tool;

	private bool? isSelected = false;

	private bool isExpanded;
	public ObservableCollection<CheckableItem> Items { get; } = new ObservableCollection<CheckableItem>();

	public CheckableItem(string value, bool isSelected, ItemsControl parent = null)
	{
		IsSelected = isSelected;
		Text = value;
		Parent = parent;
	}

	public ItemsControl Parent { get; }

	public CheckableItem ParentItem { get; set; }

	public string FullPath => Text;

	public object Tag { get; set; }

	public string Text { get; set; }
	public bool? IsSelected
	{
		get
		{
			// Example: children true and false give null, true and true give true, and any null
			// child forces null. With no children the stored flag is returned.
			if (Items.Count == 0)
				return isSelected;

			bool allSelected = true, noneSelected = true;
			foreach (var item in Items)
			{
				if (item.IsSelected == null)
				{
					allSelected = false;
					noneSelected = false;
					continue;
				}

				if (item.IsSelected == true)
					noneSelected = false;
				else
					allSelected = false;
			}

			if (allSelected)
				return true;

			if (noneSelected)
				return false;

			return null;
		}
		set
		{
			// Compares with the derived value, so setting a parent to its current computed state
			// does nothing.
			if (value == IsSelected) return;

			isSelected = value;

			// raise CheckChanged event(it is used by Selection List)
			var listBox = Parent as CheckedListBoxWPF;
			if (listBox != null)
			{
				// update selection of child items
				SilentlySelectItem(isSelected);

				listBox.Item_PropertyChanged(this);
			}

			// update selection of parent item
			ParentItem?.ChildCheckChanged();
			OnPropertyChanged();
		}
	}
	/// <summary>
	/// Sets stored flags depth-first and raises IsSelected, without calling the list box or the
	/// ancestors.
	/// </summary>
	public void SilentlySelectItem(bool? selected)
	{
		foreach (var item in Items)
		{
			item.SilentlySelectItem(selected);
		}
		isSelected = selected;
		OnPropertyChanged(nameof(IsSelected));
	}

	public bool IsExpanded
	{
		get { return isExpanded; }
		set
		{
			isExpanded = value;

			OnPropertyChanged();
		}
	}
	public event PropertyChangedEventHandler PropertyChanged;

	protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	private void ChildCheckChanged()
	{
		OnPropertyChanged(nameof(IsSelected));
		ParentItem?.ChildCheckChanged();
	}

	public void RemoveAllItems()
	{
		foreach (var item in Items)
		{
			item.RemoveAllItems();
		}
		Items.Clear();
	}

	public CheckableItem AddItem(string value, bool isChecked = false)
	{
		var item = new CheckableItem(value, isChecked, Parent);
		item.ParentItem = this;
		Items.Add(item);
		return item;
	}

	internal List<CheckableItem> GetSelectedItems()
	{
		var items = new List<CheckableItem>();
		foreach (var item in Items)
		{
			// Reads the derived value, so a parent appears only when all its children are
			// checked.
			if (item.IsSelected == true)
				items.Add(item);
			// The recursion always runs, so a fully checked parent is listed together with its
			// checked descendants.
			items.AddRange(item.GetSelectedItems());
		}

		return items;
	}

	public void ExpandSelectedItems()
	{
		// Stops only at nodes that read false. Mixed (null) nodes and checked leaves are still
		// expanded.
		if (IsSelected == false) return;

		foreach (var item in Items)
		{
			item.ExpandSelectedItems();
		}

		IsExpanded = true;
	}

	public void SortAll()
	{
		// OrderBy is stable and uses the default culture-aware string comparer. Clearing and then
		// re-adding notifies bindings item by item.
		var sortedItems = Items.OrderBy(item => item.Text).ToArray();
		Items.Clear();
		foreach (var item in sortedItems)
		{
			Items.Add(item);
			item.SortAll();
		}
	}
}
