/*
 * Wraps a single-column WPF list view of strings: callers replace its contents with ClearItems
 * then AddRange, read all or selected entries back as strings, and set the column header through
 * Heading.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;

namespace Selmerel.ServerManager.Controls
{
	using System.Windows.Controls;

	public partial class ListViewRolesControlWPF : BaseUserControlWPF
	{
		public ListViewRolesControlWPF()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Cast is deferred, so each enumeration reads the list view's selection at that moment
		/// rather than a snapshot.
		/// </summary>
		public IEnumerable<string> SelectedItems => listView.SelectedItems.Cast<string>();

		public IEnumerable<string> Items => listView.Items.Cast<string>();

		public string Heading
		{
			get { return gridViewColumn.Header.ToString(); }
			set { gridViewColumn.Header = value; }
		}

		public void ClearItems()
		{
			listView.Items.Clear();
		}

		public void AddRange(IEnumerable<string> texts)
		{
			foreach (var text in texts)
				listView.Items.Add(text);
		}
	}
}
