/*
 * Presents a list of strings as checkable items with select-all and deselect-all buttons, a
 * delayed search filter and a delete-foreign-key option. Assigning Elements rebuilds the list with
 * every item unchecked and sorted, and copies the strings into _elements as the full source for
 * searching.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using SharpCifs.Util.Sharpen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferControls
{
	public partial class AddElementToDenormFormControlWpf : BaseUserControlWPF
	{

		public AddElementToDenormFormControlWpf()
		{
			InitializeComponent();
			InitializeEventHandlers();
		}

		private void InitializeEventHandlers()
		{
			btnSelect.Click += btnSelect_Click;
			btnDeselect.Click += btnDeselect_Click;
			searchTextBox.DelayedTextChanged += searchTextBox_DelayedTextChanged;
		}

		List<string> _Elements;
		/// <summary>
		/// Holds the complete set so each search filters from all elements, not from an already
		/// filtered list.
		/// </summary>
		private readonly List<string> _elements = new List<string>();

		private bool _isTopPanelVisible = true;

		public bool DeleteForeignKey
		{
			// An indeterminate checkbox counts as false.
			get { return checkBoxDeleteFk.IsChecked ?? false; }
		}

		public List<string> Elements
		{
			get { return _Elements; }
			set
			{
				_Elements = value;
				UpdateList();
			}
		}

		/// <summary>
		/// Returns the tree's selected items as strings.
		/// </summary>
		public List<string> GetList()
		{
			return elementSelectionTree.SelectedItems.Cast<string>().ToList();
		}
		void UpdateList()
		{
			// Both lists are cleared first so repeated assignments do not accumulate duplicates.
			elementSelectionTree.Items.Clear();
			_elements.Clear();
			foreach (var item in Elements)
			{
				var node = new CheckableItem(item, false);
				elementSelectionTree.Items.AddItem(node);
				_elements.Add(item);
			}
			// Sorting runs once after all items are added.
			elementSelectionTree.Items.Sort(new CheckableItemComparer());
		}

		private void btnSelect_Click(object sender, EventArgs e)
		{
			elementSelectionTree.CheckAllItems();
		}

		private void btnDeselect_Click(object sender, EventArgs e)
		{
			elementSelectionTree.UncheckAllItems();
		}

		/// <summary>
		/// Runs only after typing pauses, filtering the tree against the full element list.
		/// </summary>
		private void searchTextBox_DelayedTextChanged(object sender, EventArgs e)
		{
			elementSelectionTree.FilterList
				(searchTextBox.Text, _elements);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			btnSelect.Content = Localizable.Controls.ElementSelection_btnSelect_Text;
			btnDeselect.Content = Localizable.Controls.ElementSelection_btnDeselect_Text;
		}
	}
}
