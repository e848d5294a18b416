/*
 * Shows real-time events in a grid with date range, listener, server and subscriber selectors, and
 * fills a details panel when a row header is clicked. Handlers are attached in the constructor,
 * removed on Unloaded and attached again on Loaded. Setting ClusterInfo forwards the cluster to
 * the listener and subscriber monitor controls and then resets the event filter. The selector
 * handlers write the chosen values into that filter unless _ModifiedByRefresh is set.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls
{
	public partial class RealTimeJobControlWPF : BaseUserControlWPF
	{
		public RealTimeJobControlWPF()
		{
			InitializeComponent();

			SubscribeEvents();

			// Unsubscribes to event handlers when control unloaded to prevent leaks
			this.Unloaded += RealTimeJobControlWPF_Unloaded;
			// Removing first keeps the handlers single. The first load follows the constructor's
			// subscription, and adding the same handler twice would make it run twice per event;
			// removing a handler that is not attached does nothing.
			this.Loaded += (s, e) => { RealTimeJobControlWPF_Unloaded(s, e); SubscribeEvents(); };
		}

		private void SubscribeEvents()
		{
			// This list must stay in step with the removals in RealTimeJobControlWPF_Unloaded, or
			// a handler survives unloading or is doubled on reload.
			selmerelDataGridView.LoadingRow += SelmerelDataGridView_LoadingRow;

			enumComboBoxDateRange.SelectionChanged += enumComboBoxDateRange_SelectedIndexChanged;
			comboBoxListener.SelectionChanged += comboBoxListener_SelectedIndexChanged;
			comboBoxServer.SelectionChanged += comboBoxServer_SelectedIndexChanged;
			comboBoxSubscriber.SelectionChanged += comboBoxSubscriber_SelectedIndexChanged;
		}

		/// <summary>
		/// Detaches exactly the handlers attached in the constructor; a control that is loaded
		/// again after this gets them back from its Loaded handler.
		/// </summary>
		private void RealTimeJobControlWPF_Unloaded(object sender, RoutedEventArgs e)
		{
			selmerelDataGridView.LoadingRow -= SelmerelDataGridView_LoadingRow;

			enumComboBoxDateRange.SelectionChanged -= enumComboBoxDateRange_SelectedIndexChanged;
			comboBoxListener.SelectionChanged -= comboBoxListener_SelectedIndexChanged;
			comboBoxServer.SelectionChanged -= comboBoxServer_SelectedIndexChanged;
			comboBoxSubscriber.SelectionChanged -= comboBoxSubscriber_SelectedIndexChanged;
		}

		private void SelmerelDataGridView_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			var row = e.Row; // get reference of the underlying row
			if (e.Row.GetType() == typeof(System.Windows.Controls.Primitives.DataGridRowHeader)) return;
			// A fresh header is created each time a row is loaded and replaces the previous one,
			// so the click handler sits on one live header per row.
			var header = new System.Windows.Controls.Primitives.DataGridRowHeader();
			header.Click += selmerelDataGridView_RowHeaderMouseClick;
			row.Header = header;
		}

		public RtEventInfoFilter RtEventInfoFilter { get; set; }

		/// <summary>
		/// Assigning this field directly skips the propagation to the monitor controls and the
		/// filter reset done by the ClusterInfo setter.
		/// </summary>
		public ClusterInfo _Cluster;

		public ClusterInfo ClusterInfo
		{
			get => _Cluster;
			// Order: store the cluster, pass it to both monitor controls, call FillCombos, then
			// Init, which replaces RtEventInfoFilter with a new filter; any filter set earlier
			// through the property is discarded.
			set
			{
				_Cluster = value;
				listenerMonitorControl.ClusterInfo = value;
				subscriberMonitorControl.ClusterInfo = value;
				FillCombos();
				Init();
			}
		}

		private RtEventInfo _CurrentInfo;
		private readonly RtEventInfo[] events;

		/// <summary>
		/// FillGrid sets Error to a marker only when ErrorInfo is present, so the non-empty check
		/// here means there is error info to show.
		/// </summary>
		private void Hyperlink_Click(object sender, RoutedEventArgs e)
		{
			var selectedItem = selmerelDataGridView.SelectedItem as RtEventInfo;
			if (selectedItem == null || string.IsNullOrEmpty(selectedItem.Error)) return;
			InfoBoxWPF.ShowError(null, selectedItem.ErrorInfo);
		}

		private void selmerelDataGridView_RowHeaderMouseClick(object sender, RoutedEventArgs e)
		{
			// With no row selected, the details panel keeps whatever it showed before.
			if (this.selmerelDataGridView.SelectedRows.Count() == 0) return;
			_CurrentInfo = selmerelDataGridView.SelectedItem as RtEventInfo;
			this.ShowDetails();
		}

		private void ShowDetails()
		{
			// An unknown listener id gives null text through the null-conditional, while
			// GetSubscriber never returns null and yields a blank EventSubscriber's DisplayDetails
			// instead.
			labelIdValue.Text = _CurrentInfo.EventId.ToString();
			labelListenerDetailsValue.Text = GetListener(_CurrentInfo.ListenerId)?.DisplayDetails;
			labelSubscriberDetailsValue.Text = GetSubscriber(_CurrentInfo.SubscriberId).DisplayDetails;
			labelTimeValue.Text = _CurrentInfo.Date.ToString();
			textBoxValue.Text = XmlConverter.GetXml(_CurrentInfo.Value);
		}

		/// <summary>
		/// Linear search that returns the first listener with the id, or null when none matches or
		/// _Listeners is null.
		/// </summary>
		private EventListener GetListener(long id)
		{
			foreach (var listener in _Listeners ?? Enumerable.Empty<EventListener>())
			{
				if (listener.Id == id)
				{
					return listener;
				}
			}
			return null;
		}

		/// <summary>
		/// Same search over _Subscribers, but a miss returns a new empty EventSubscriber rather
		/// than null.
		/// </summary>
		private EventSubscriber GetSubscriber(long id)
		{
			foreach (var s in _Subscribers ?? Enumerable.Empty<EventSubscriber>())
			{
				if (s.Id == id)
				{
					return s;
				}
			}
			return new EventSubscriber();
		}

		private readonly EventListener[] _Listeners;
		/// <summary>
		/// While true, each selection handler returns before touching the filter.
		/// </summary>
		private readonly bool _ModifiedByRefresh;
		private readonly EventSubscriber[] _Subscribers;

		private void Init()
		{
			RtEventInfoFilter = new RtEventInfoFilter();
			RtEventInfoFilter.ListenerId = 3;
		}

		internal void ShowEditor()
		{
		}

		private void FillGrid()
		{
			// The grid is cleared and rebuilt from events in order, and each item's Error text is
			// recomputed on every fill.
			selmerelDataGridView.Items.Clear();
			foreach (var item in events)
			{
				item.Error = item.ErrorInfo != null ? "Error Info" : string.Empty;
				selmerelDataGridView.Items.Add(item);
			}
		}

		private void FillCombos()
		{
		}

		internal void SetHeader(string Text)
		{
		}

		private void enumComboBoxDateRange_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			RtEventInfoFilter.RangeType = (DateRangeType)enumComboBoxDateRange.CurrentEnumValue;
			this.ShowEditor();
		}

		private void comboBoxServer_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this._ModifiedByRefresh) return;
		}

		private void comboBoxListener_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh) return;

			// The selected listener's Id replaces the ListenerId that Init set.
			RtEventInfoFilter.ListenerId = (comboBoxListener.SelectedItem as EventListener).Id;
			ShowEditor();
		}

		private void comboBoxSubscriber_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			RtEventInfoFilter.Subscriber = (comboBoxSubscriber.SelectedItem as EventSubscriber).Id;
			this.ShowEditor();
		}

		/// <summary>
		/// Base strings come first, then each label and tab header; the value labels also get
		/// localized initial text, which ShowDetails later overwrites with event data.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			tabPageEvents.Header = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_tabPageEvents_Text;
			label4.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_label4_Text;
			labelListener.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelListener_Text;
			labelServer.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelServer_Text;
			labelDateRange.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelDateRange_Text;
			NavigationPanelMessage.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_NavigationPanelMessage_Text;
			tabPageMessage.Header = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_tabPageMessage_Text;
			tabPageResponse.Header = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_tabPageResponse_Text;
			tabPageTransaction.Header = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_tabPageTransaction_Text;
			labelTimeValue.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelTimeValue_Text;
			labelArrivalTime.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelArrivalTime_Text;
			labelSubscriberDetailsValue.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelSubscriberDetailsValue_Text;
			labelListenerDetailsValue.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelListenerDetailsValue_Text;
			labelSubscriberDetails.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelSubscriberDetails_Text;
			label2.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_label2_Text;
			labelStatusValue.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelStatusValue_Text;
			labelListenerDetails.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelListenerDetails_Text;
			labelIdValue.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelIdValue_Text;
			labelUrl.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelUrl_Text;
			labelStatus.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelStatus_Text;
			labelId.Text = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_labelId_Text;
			tabPageListeners.Header = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_tabPageListeners_Text;
			tabPageSubscribers.Header = Selmerel.Localization.Localizable.Controls.RealTimeJobControl_tabPageSubscribers_Text;
		}
	}
}
