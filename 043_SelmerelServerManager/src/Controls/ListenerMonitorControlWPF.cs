/*
 * Hosts a listener grid and a date-range combo box for one cluster. Changing the date range calls
 * ShowListeners, and a grid popup request builds and shows a context menu. The two event handlers
 * are attached in the constructor, detached on Unloaded and attached again on Loaded. ClusterInfo
 * stores the cluster and mirrors it into the grid's Tag.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using System;
using System.Windows;
using System.Windows.Input;

namespace Selmerel.ServerManager.Controls
{
	public partial class ListenerMonitorControlWPF : BaseUserControlWPF
	{
		const string _MenuName = "ListenerMonitorCommands";

		public ClusterInfo _ClusterInfo;

		public ListenerMonitorControlWPF()
		{
			InitializeComponent();

			enumComboBoxDateRange.EnumType = typeof(DateRangeType);
			enumComboBoxDateRange.SelectionChanged += enumComboBoxDateRange_SelectedIndexChanged;

			selmerelDataGridView.PopupMenuRequested += selmerelDataGridView_PopupMenuRequested;
			
			Unloaded += ListenerMonitorControlWPF_Unloaded;
			// Loaded first runs the Unloaded handler so the handlers from the constructor are
			// removed before being added again; removing a handler that is not attached does
			// nothing, so each handler stays attached once however often Loaded fires.
			Loaded += (s, e) =>
			{
				ListenerMonitorControlWPF_Unloaded(s, e);
				enumComboBoxDateRange.SelectionChanged += enumComboBoxDateRange_SelectedIndexChanged;
				selmerelDataGridView.PopupMenuRequested += selmerelDataGridView_PopupMenuRequested;
			};
		}

		/// <summary>
		/// Handlers attached in the constructor are detached here so the grid and combo box stop
		/// calling back once the control is unloaded, and attached again on Loaded.
		/// </summary>
		void ListenerMonitorControlWPF_Unloaded(object sender, RoutedEventArgs e)
		{
			enumComboBoxDateRange.SelectionChanged -= enumComboBoxDateRange_SelectedIndexChanged;
			selmerelDataGridView.PopupMenuRequested -= selmerelDataGridView_PopupMenuRequested;
		}

		public ClusterInfo ClusterInfo
		{
			get	{ return _ClusterInfo; }
			set
			{
				_ClusterInfo = value;
				// The grid's Tag is kept equal to the cluster info here; assigning the public
				// field directly skips this update.
				selmerelDataGridView.Tag = value;
			}
		}

		private void selmerelDataGridView_PopupMenuRequested(object sender, MouseEventArgs e)
		{
			// Each request creates a new menu instance and registers it with the IDE bar manager
			// before ServerToolbarBuilder fills it and it is shown over this control.
			var menu = PopupMenuBase.CreateInstance(_MenuName, IdeManager.Instance);
			IdeManager.Instance.BarManager.PopupMenus.Add(menu);

			var builder = new ServerToolbarBuilder();
			builder.BuildListenerPopupMenu(menu);
			
			menu.Show(this);
		}

		public void ShowListeners()
		{
		}
			
		private void enumComboBoxDateRange_SelectedIndexChanged(object sender, EventArgs e)
		{
			ShowListeners();
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			labelDateRange.Content = Localizable.Controls.ListenerMonitorControl_labelDateRange_Text;
		}
	}
}
