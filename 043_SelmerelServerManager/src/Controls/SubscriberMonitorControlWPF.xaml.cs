/*
 * Shows subscribers in a grid with a date range selector and opens a menu of subscriber commands
 * when the grid requests a popup. The cluster info given to the control is also placed in the
 * grid's Tag.
 */
using System;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.UserInterface;
using System.Windows;
using Selmerel.IDE;
using System.Windows.Controls;

namespace Selmerel.ServerManager.Controls;

public partial class SubscriberMonitorControlWPF : BaseUserControlWPF
{
	public ClusterInfo _ClusterInfo;
	/// <summary>
	/// Name passed to PopupMenuBase.CreateInstance for the subscriber command menu.
	/// </summary>
	private const string _MenuName = "SubscriberMonitorCommands";

	public SubscriberMonitorControlWPF()
	{
		InitializeComponent();

		enumComboBoxDateRange.EnumType  =  typeof(DateRangeType);
		enumComboBoxDateRange.SelectionChanged += enumComboBoxDateRange_SelectedIndexChanged;
		selmerelDataGridView.PopupMenuRequested += selmerelDataGridView_PopupMenuRequested;

		// Handlers are detached on Unloaded and attached again on Loaded, so after the control is
		// unloaded and loaded again they are attached once.
		Unloaded += SubscriberMonitorControlWPF_Unloaded;
		Loaded += (s, e) =>
		{
			// Removing first also covers the first Loaded after the constructor, which has already
			// attached both handlers, so each handler still ends up subscribed once.
			SubscriberMonitorControlWPF_Unloaded(s, e);
			enumComboBoxDateRange.SelectionChanged += enumComboBoxDateRange_SelectedIndexChanged;
			selmerelDataGridView.PopupMenuRequested += selmerelDataGridView_PopupMenuRequested;
		};
	}

	private void SubscriberMonitorControlWPF_Unloaded(object sender, RoutedEventArgs e)
	{
		enumComboBoxDateRange.SelectionChanged -= enumComboBoxDateRange_SelectedIndexChanged;
		selmerelDataGridView.PopupMenuRequested  -= selmerelDataGridView_PopupMenuRequested;
	}

	public ClusterInfo ClusterInfo
	{
		get { return _ClusterInfo; }
		set
		{
			_ClusterInfo                    = value;
			// The same object is stored on the grid's Tag as well as in the field.
			selmerelDataGridView.Tag = value;
		}
	}

	private void selmerelDataGridView_PopupMenuRequested(object sender, System.Windows.Input.MouseEventArgs e)
	{
		// Each request creates a new menu, adds it to the IDE bar manager's popup menus, fills it
		// with subscriber commands and shows it over this control.
		var popupMenu = PopupMenuBase.CreateInstance(_MenuName, IdeManager.Instance);
		
		IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);

		var builder = new ServerToolbarBuilder();
		builder.BuildSubscriberPopupMenu(popupMenu);

		popupMenu.Show(this);	
	}

	private void enumComboBoxDateRange_SelectedIndexChanged(object sender, EventArgs e)
	{

	}

	protected override void LocalizeStrings()
	{
		base.LocalizeStrings();

		labelDateRange.Content = Localizable.Controls.SubscriberMonitorControl_labelDateRange_Text;
	}
}
