/*
 * A WPF user control lists a server's deployments in a grid and reports which one is selected.
 * Assigning `Deployments` copies each item into a `VirtualDataModelInfoGridViewModel` inside an
 * observable collection, which is the grid's `ItemsSource`. The selection is then restored and
 * announced through `OnDeploymentSelectionChanged`. As each row loads, its log, cache and user
 * texts are computed on a pool thread and written back through the Dispatcher. Clicks on cell text
 * open the deployment log or cache messages, and the Delete key asks the host control to delete
 * the selected rows. The shared `_refresh` flag mutes the key and selection handlers while code
 * itself changes rows or selection.
 */
namespace Selmerel.ServerManager
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Navigation;
	using System.Windows.Threading;
	using Selmerel.Core;
	using Selmerel.IDE;
	using Selmerel.Localization;
	using Selmerel.WindowsControls;
	using Selmerel.BaseControls;
	using System.ComponentModel;
	using static Selmerel.Localization.Localizable;

	/// <summary>
	/// This user control displays the deployments on a server.
	/// </summary>
	public partial class DataModelDeploymentListControlWPF : BaseUserControlWPF
	{
		#region  Events/Delegates

		/// <summary>
		/// Receives the deployment that has become current, or null when the grid's selection is
		/// cleared.
		/// </summary>
		public delegate void DeploymentSelectionChanged(VirtualDataModelInfo deployment);

		public event DeploymentSelectionChanged OnDeploymentSelectionChanged;
		/// <summary>
		/// Raised only after the Delete key leads to a successful `DeleteDeployments` call.
		/// </summary>
		public event RefreshViewDelegate OnDeploymentListUpdated;

		/// <summary>
		/// Columns and `ItemsSource` are set up once here; grid event handlers are attached only
		/// while the control is loaded.
		/// </summary>
		public DataModelDeploymentListControlWPF()
		{
			InitializeComponent();

			BuildGrid();

			Loaded += OnLoaded;
			Unloaded += OnUnloaded;
		}

		/// <summary>
		/// Detaching works with new delegate instances because delegates compare equal by target
		/// and method, so each Unloaded undoes the matching Loaded and a reload never doubles a
		/// handler.
		/// </summary>
		void OnUnloaded(object sender, RoutedEventArgs e)
		{
			SelmerelDataGridView1.PreviewKeyDown -= new KeyEventHandler(SelmerelDataGridView_KeyDown);
			SelmerelDataGridView1.SelectionChanged -= new SelectionChangedEventHandler(SelmerelDataGridView_SelectionChanged);
			SelmerelDataGridView1.MouseLeftButtonUp -= new MouseButtonEventHandler(SelmerelDataGridView11_CellContentClick);
			SelmerelDataGridView1.LoadingRow -= SelmerelDataGridView_OnRowLoading;
		}

		void OnLoaded(object sender, RoutedEventArgs e)
		{
			SelmerelDataGridView1.PreviewKeyDown += new KeyEventHandler(SelmerelDataGridView_KeyDown);
			SelmerelDataGridView1.SelectionChanged += new SelectionChangedEventHandler(SelmerelDataGridView_SelectionChanged);
			SelmerelDataGridView1.MouseLeftButtonUp += new MouseButtonEventHandler(SelmerelDataGridView11_CellContentClick);
			SelmerelDataGridView1.LoadingRow += SelmerelDataGridView_OnRowLoading;
		}

		#endregion

		#region  Properties

		/// <summary>
		/// True while code rebuilds rows or sets the selection, so the key and selection handlers
		/// ignore the events this raises.
		/// </summary>
		private bool _refresh;

		/// <summary>
		/// Gets or sets observable deployments.
		/// </summary>
		ObservableCollection<VirtualDataModelInfoGridViewModel> _observableDeployments = new ObservableCollection<VirtualDataModelInfoGridViewModel>();

		/// <summary>
		/// Gets or sets the deployment control that hosts this list.
		/// </summary>
		public DataModelDeploymentControlWPF DataModelDeploymentControl { get; set; }

		/// <summary>
		/// Gets or sets currently selected row.
		/// </summary>
		int _selectedRow = -1;

		/// <summary>
		/// Gets or sets deployments.
		/// </summary>
		VirtualDataModelInfo[] _deployments;

		/// <summary>
		/// The getter returns the displayed view-model copies, not the array last assigned. A null
		/// assignment is ignored and keeps the current rows.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VirtualDataModelInfo[] Deployments
		{
			get => _observableDeployments.Cast<VirtualDataModelInfo>()
				.ToArray();
			set
			{
				if (value == null)
				{
					return;
				}

				_deployments = value;

				// Callers off the UI thread are marshalled, because the observable collection
				// bound to the grid must be changed on the Dispatcher's thread.
				if (Dispatcher.CheckAccess())
				{
					RefreshView();
				}
				else
				{
					Dispatcher.BeginInvoke(new Action(RefreshView), DispatcherPriority.Background);
				}
			}
		}

		/// <summary>
		/// Replaces every row with a new view-model copy. Changes made later to the assigned
		/// objects are therefore not shown, and the computed columns stay empty until each row's
		/// loading handler fills them.
		/// </summary>
		protected override void RefreshView()
		{
			_refresh = true;

			if (_deployments == null)
			{
				return;
			}

			_observableDeployments.Clear();

			foreach (var d in _deployments)
			{
				_observableDeployments.Add(new VirtualDataModelInfoGridViewModel(d));
			}

			UpdateSelection();

			_refresh = false;
		}

		/// <summary>
		/// Keeps the previous row index where possible. For example, with `_selectedRow` 5 and
		/// three rows, index 2 is selected; with no earlier selection the first row is chosen. An
		/// empty grid leaves the selection untouched.
		/// </summary>
		private void UpdateSelection()
		{
			if (SelmerelDataGridView1.Items.Count < 1)
			{
				return;
			}

			if (_selectedRow < 0)
			{
				SelmerelDataGridView1.SelectedIndex = 0;
			}
			else
			{
				SelmerelDataGridView1.SelectedIndex = Math.Min(_selectedRow, SelmerelDataGridView1.Items.Count - 1);
			}

			// The selected item is a view model, which derives from `VirtualDataModelInfo`, so the
			// cast succeeds and the setter raises the selection event.
			CurrentDeployment = SelmerelDataGridView1.SelectedItem as VirtualDataModelInfo;
			_selectedRow = SelmerelDataGridView1.SelectedIndex;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		VirtualDataModelInfo _currentDeployment;
		/// <summary>
		/// The setter raises `OnDeploymentSelectionChanged` on every assignment, even when the
		/// value is null or unchanged.
		/// </summary>
		public VirtualDataModelInfo CurrentDeployment
		{
			get
			{
				return _currentDeployment;
			}
			set
			{
				_currentDeployment = value;
				OnDeploymentSelectionChanged?.Invoke(value);
			}
		}

		public int SelectedDeploymentCount => SelmerelDataGridView1.SelectedItems.Count;

		/// <summary>
		/// The cast holds because every grid item comes from `_observableDeployments`.
		/// </summary>
		public List<VirtualDataModelInfoGridViewModel> SelectedDeployments => SelmerelDataGridView1.SelectedItems.Cast<VirtualDataModelInfoGridViewModel>().ToList();

		#endregion

		#region Event handling
		void SelmerelDataGridView_KeyDown(object sender, KeyEventArgs e)
		{
			if (_refresh)
			{
				return;
			}

			if (e.Key == Key.Delete)
			{
				if (SelmerelDataGridView1.SelectedItems.Count == 0)
				{
					return;
				}

				// Deletion is delegated to the static method on the host control type, which
				// receives the selected rows as an array.
				if (DataModelDeploymentControlWPF.DeleteDeployments(SelmerelDataGridView1.SelectedItems.Cast<VirtualDataModelInfo>().ToList().ToArray()))
				{
					OnDeploymentListUpdated.Invoke();
				}
				else
				{
					// Because this is the tunnelling preview event, marking it handled stops the
					// key from reaching the grid's own Delete handling when deletion did not go
					// ahead.
					e.Handled = true;
					return;
				}
			}
		}

		/// <summary>
		/// Tracks the user's choice in `_selectedRow`. That index can be used directly on
		/// `_observableDeployments` because the grid's items are that collection.
		/// </summary>
		void SelmerelDataGridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_refresh)
			{
				return;
			}

			if (SelmerelDataGridView1.SelectedItems.Count == 0)
			{
				CurrentDeployment = null;
				OnDeploymentSelectionChanged?.Invoke(CurrentDeployment);
				return;
			}

			if (SelmerelDataGridView1.SelectedItem == null || !(SelmerelDataGridView1.SelectedItem is VirtualDataModelInfoGridViewModel selectedDeployment))
			{
				return;
			}

			_selectedRow = SelmerelDataGridView1.SelectedIndex;
			CurrentDeployment = _observableDeployments[_selectedRow];
			OnDeploymentSelectionChanged?.Invoke(CurrentDeployment);
		}
		#endregion


		/// <summary>
		/// Cache status texts returned by `GetCacheStatus`; other code compares against them by
		/// value to choose messages and link visibility.
		/// </summary>
		private const string Inprogress = "In Progress";
		private const string NoInfoAvailable = "";
		private const string CachingNotEnabled = "Not Enabled";
		private const string CacheNotReady = "All Entities In Error";
		private const string CachePartiallyReady = "Some Entities In Error";
		private const string CacheReady = "All Entities Ready";
		private const string CacheInProgress = "In Progress";
		private const string CacheNotStarted = "Not Started";

		private void SelmerelDataGridView_OnRowLoading(object sender, DataGridRowEventArgs e)
		{
			var row = e.Row;
			if (row.Item is VirtualDataModelInfoGridViewModel deploymentInfo)
			{
                // The row's values are worked out on a pool thread because GetCacheStatus may call
                // the server. The results are applied on the UI thread through the Dispatcher, and
                // the view-model properties raise change notification.
                Task.Run(() =>
				{
					// The status text is turned into a `VirtualDbStatus` value and back into its
					// description; if that gives null, the description of `New` is used.
					var deploymentStatus = EnumProcessor.GetDescription(typeof(VirtualDbStatus), EnumProcessor.GetValueForDescription(typeof(VirtualDbStatus), deploymentInfo.Status)) ?? EnumProcessor.GetDescription(VirtualDbStatus.New);
					// A row error message is set only when the status is the Error description;
					// every other status clears it.
					var errorMessage = deploymentStatus == EnumProcessor.GetDescription(VirtualDbStatus.Error) ? deploymentInfo?.ErrorInfo?.Message ?? string.Empty : string.Empty;
					var status = deploymentStatus != VirtualDbStatus.Error.ToString() ? GetCacheStatus(deploymentInfo) : NoInfoAvailable;

					var deploymentLog = string.Format(Strings.DeploymentLogForP0, deploymentInfo.Name);
					// Leaving the link text empty hides the entity cache link for deployments
					// whose caching is not enabled.
					var showEntityCache = status == CachingNotEnabled ? string.Empty : Strings.ShowEntityCache;

					var allowedUsers = string.Join(", ", deploymentInfo.GetUsers());

					// All view-model and row updates happen inside this callback, on the UI
					// thread, at Background priority so they do not delay rendering.
					Dispatcher.BeginInvoke(new Action(() =>
					{
						deploymentInfo.CachingStatus = deploymentStatus;
						deploymentInfo.DeploymentLog = deploymentLog;
						deploymentInfo.ShowEntityCache = showEntityCache;
						deploymentInfo.AllowedUsers = allowedUsers;
						row.SetRowErrorMessage(errorMessage);
					}), DispatcherPriority.Background);
                });
			}
		}

		/// <summary>
		/// Listens for mouse-up anywhere on the grid. It acts only when the element hit is a
		/// `TextBlock` bound to a row view model and its text exactly equals one of the two
		/// literals.
		/// </summary>
		void SelmerelDataGridView11_CellContentClick(object sender, MouseButtonEventArgs e)
		{
			if (e.OriginalSource is TextBlock textBlock)
			{
				if (textBlock.DataContext is VirtualDataModelInfoGridViewModel deployment && deployment != null)
				{
					if (textBlock.Text == "Deployment Log")
					{
						MonitorDeployment(deployment.TraceSessionId, $"{deployment.TraceSessionId} - Deployment log for {deployment.Name}", "");
					}

					if (textBlock.Text == "Show Entity Cache")
					{
						ShowEntityCache(deployment);
					}
				}
			}
		}

		/// <summary>
		/// Works out the cache status on the caller's thread before choosing a message, so this
		/// call may query the server.
		/// </summary>
		public void ShowEntityCache(VirtualDataModelInfo info)
		{
			var cacheAggregateStatus = GetCacheStatus(info);
			ShowEntityCache(info, cacheAggregateStatus);
		}

        /// <summary>
        /// The checks run in order: an unsaved deployment (`Id` 0), then recorded errors, then the
        /// status text. Any other status shows no message.
        /// </summary>
        public void ShowEntityCache(VirtualDataModelInfo info, string cacheAggregateStatus)
        {
            if (info.Id == 0)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.NoCachingInformationIsAvailableYet.Text);
            }
            else if (info.ErrorInfo != null)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.NoCachingInformationIsAvailableAsTheDeploymentHasErrors.Text);
            }
            else if (cacheAggregateStatus == CachingNotEnabled)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.CachingIsNotEnabledForThisDeployment.Text);
            }
            else if (cacheAggregateStatus == NoInfoAvailable)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.NoCachingInformationIsAvailable.Text);
            }
        }
        /// <summary>
        /// A `traceSessionId` of 0 means no log exists yet, so only a message is shown.
        /// </summary>
        public void MonitorDeployment(long traceSessionId, string title, string toolTip)
		{
			if (traceSessionId == 0)
			{
				InfoBoxWPF.ShowMessage(Localizable.Messages.NoDeploymentLogIsAvailableYet.Text);
				return;
			}

			// The docked window is looked up by key, and its inner control is cast to
			// `JobMonitoringTabControl` to add the trace session.
			var traceMonitorControl =(JobMonitoringTabControl)IdeManager.Instance.GetDockableWindowInnerControl("TransferProgressAndLog");
            traceMonitorControl.AddTraceProcess(traceSessionId, title, toolTip);

            // since the JobMonitoring window is not a tabbed window, we need to explicitly activate it.
            IdeManager.Instance.ActivateDockableWindow("TransferProgressAndLog", false);
		}

		/// <summary>
		/// Used by `Hyperlink_RequestNavigate`, and builds the same title format as the cell click
		/// handler.
		/// </summary>
		void DeploymentLogClicked(VirtualDataModelInfo deployment)
		{
			if (deployment == null)
			{
				return;
			}
			MonitorDeployment(deployment.TraceSessionId, 
				$"{deployment.TraceSessionId} - Deployment log for {deployment.Name}", "");
		}

		/// <summary>
		/// Reduces per-entity cache states to a single text, checking rules in order. For example,
		/// 4 entities with none active give "Not Enabled"; 3 active all in Error give all-in-error;
		/// 3 active with 1 in Error give some-in-error.
		/// </summary>
		private string GetCacheStatus(VirtualDataModelInfo deployment)
		{
			try
			{
				if (deployment.Id == 0)
					return NoInfoAvailable;

				// When `Server` is null every count is null. Lifted comparisons on null are false,
				// so no rule matches and the method returns `NoInfoAvailable`.
				var cacheInfos = Server?.GetCacheInfos(deployment.Name);
				var entityCount = cacheInfos?.Count();
				var userEnabledCount = cacheInfos?.Where(entity => entity.UserStatus == CacheUserStatus.Active).Count();
				var systemReadyCount = cacheInfos?.Where(entity => entity.SystemStatus == CacheSystemStatus.Current).Count();
				var systemErrorCount = cacheInfos?.Where(entity => entity.SystemStatus == CacheSystemStatus.Error).Count();
				var systemInitializedCount = cacheInfos?.Where(entity => entity.UserStatus == CacheUserStatus.Active && entity.SystemStatus == CacheSystemStatus.Disabled).Count();
				var systemUpdatingCount = cacheInfos?.Where(entity => entity.SystemStatus == CacheSystemStatus.InProgress).Count();

				//Not enabled 
				if (userEnabledCount == 0 && entityCount > 0)
					return CachingNotEnabled;

				//Caching not finalized - failed 
				if (userEnabledCount == systemErrorCount && userEnabledCount > 0)
					return CacheNotReady;

				// This applies only when errors are fewer than active entities. With 2 active and
				// 3 errors, this rule and the one above are both skipped.
				if (systemErrorCount > 0 && systemErrorCount < userEnabledCount)
					return CachePartiallyReady;

				// Entities still updating take priority over active entities that have not started
				// (active but Disabled).
				if (systemUpdatingCount > 0)
					return Inprogress;

				if (systemInitializedCount > 0)
					return CacheNotStarted;

				// For example, 3 active and 3 Current give "All Entities Ready"; with no entities
				// at all, every rule fails and the method falls through to `NoInfoAvailable`.
				if (systemReadyCount >= userEnabledCount && systemReadyCount > 0)
					return CacheReady;
			}
			catch (System.Exception)
			{
				// Any failure while querying or counting is shown as having no information rather
				// than being raised.
				return NoInfoAvailable;
			}

			return NoInfoAvailable;
		}

		/// <summary>
		/// Removes the row only if the argument is one of the displayed view-model instances;
		/// otherwise the cast gives null and nothing is removed. The stored selection index is not
		/// adjusted.
		/// </summary>
		public void RemoveCurrentDeployment(VirtualDataModelInfo currentDeployment)
		{
			_observableDeployments.Remove(currentDeployment as VirtualDataModelInfoGridViewModel);
		}

		/// <summary>
		/// Matches by `Name`, and the first match wins. If no row matches, the selection does not
		/// change.
		/// </summary>
		public void SelectDeployment(VirtualDataModelInfo deployment)
		{
			foreach (var item in SelmerelDataGridView1.Items)
			{
				if (item is VirtualDataModelInfoGridViewModel deploymentViewModel
					&& deploymentViewModel.Name == deployment.Name)
				{
					_selectedRow = SelmerelDataGridView1.Items.IndexOf(item);
					RefreshGrid();
					return;
				}
			}
		}


		private void AddHyperlinkColumn(string header)
		{
			var column = new DataGridTemplateColumn();
			column.Header = header;
			// The cell template comes from the control's resources under this key.
			column.CellTemplate = (DataTemplate)Resources["HyperlinkTemplate"]; // Use the resource key you defined in the XAML
			SelmerelDataGridView1.Columns.Add(column);
		}

		private void AddTextColumnWithBinding(string columnName, string binding)
		{
			SelmerelDataGridView1.AddTextColumn(columnName, binding);
		}


		/// <summary>
		/// Opens the log of `_currentDeployment`, the current selection. Marking the event handled
		/// stops the link's default navigation.
		/// </summary>
		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			DeploymentLogClicked(_currentDeployment);
			e.Handled = true;
		}
		/// <summary>
		/// Columns are cleared first so a second call does not duplicate them. The hyperlink column
		/// is fourth, and `UpdateDateTime` is the local-time copy made in the view-model
		/// constructor.
		/// </summary>
		private void BuildGrid()
		{
		   SelmerelDataGridView1.Columns.Clear();
			SelmerelDataGridView1.DisplayRowNumbers = true;
			AddTextColumnWithBinding(Strings.ID1, nameof(VirtualDataModelInfoGridViewModel.Id));
			AddTextColumnWithBinding(Strings.Name1, nameof(VirtualDataModelInfoGridViewModel.Name));
			AddTextColumnWithBinding(Strings.Status, nameof(VirtualDataModelInfoGridViewModel.Status));
			AddHyperlinkColumn(Strings.DeploymentLog);
			AddTextColumnWithBinding(Strings.Server, nameof(VirtualDataModelInfoGridViewModel.ServerName));
			AddTextColumnWithBinding(Strings.AllowedUsers, nameof(VirtualDataModelInfoGridViewModel.AllowedUsers));
			AddTextColumnWithBinding(Strings.CreatedBy, nameof(VirtualDataModelInfoGridViewModel.CreatedBy));
			AddTextColumnWithBinding(Strings.UpdatedBy, nameof(VirtualDataModelInfoGridViewModel.UpdatedBy));
			AddTextColumnWithBinding(Strings.Updated, nameof(VirtualDataModelInfoGridViewModel.UpdateDateTime));

			SelmerelDataGridView1.ItemsSource = _observableDeployments;
		}

		/// <summary>
		/// Requires `_selectedRow` to be a valid index into `_observableDeployments`, as
		/// `SelectDeployment` guarantees through `Items.IndexOf`. The flag keeps the selection
		/// handler quiet, and the final assignment raises the selection event once.
		/// </summary>
		public void RefreshGrid()
		{
			_refresh = true;
			SelmerelDataGridView1.SelectedItem = _observableDeployments[_selectedRow];
			if (_selectedRow < SelmerelDataGridView1.Items.Count)
			{
				SelmerelDataGridView1.SelectedIndex = _selectedRow;
				SelmerelDataGridView1.ScrollIntoView(SelmerelDataGridView1.Items[_selectedRow]);
			}

			CurrentDeployment = _observableDeployments[_selectedRow];
			_refresh = false;
		}
	}

	/// <summary>
	/// Copy of a deployment used as a grid row, adding change-notifying text properties that the
	/// row loading handler fills after the row appears.
	/// </summary>
	public class VirtualDataModelInfoGridViewModel : VirtualDataModelInfo, INotifyPropertyChanged
	{
		public VirtualDataModelInfoGridViewModel()
		{

		}

		public VirtualDataModelInfoGridViewModel(VirtualDataModelInfo parent) 
        {
            Id = parent.Id;
            Name = parent.Name;
            Host = parent.Host;
            CreateDtTm = parent.CreateDtTm;
            CreatedBy = parent.CreatedBy;
            ServerName = parent.ServerName;
            AllowUsers = parent.AllowUsers;
            ConfigFilePath = parent.ConfigFilePath;
            Archive = parent.Archive;
            CacheDbInfo = parent.CacheDbInfo;
            CacheDataflowsDirectory = parent.CacheDataflowsDirectory;
            Status = parent.Status;
            TraceSessionId = parent.TraceSessionId;
            ViewName = parent.ViewName;
            VirtualDataModelName = parent.VirtualDataModelName;
            UpdatedBy = parent.UpdatedBy;
            UpdateDtTm = parent.UpdateDtTm;
            // `UpdateDateTime` does not raise change notification; in this code it is assigned
            // only here.
            UpdateDateTime = parent.UpdateDtTm.ToLocalTimeWithMinMaxCheck();
            ArchiveFilePath = parent.ArchiveFilePath;
            ErrorInfo = parent.ErrorInfo;
            DeploymentConfigId = parent.DeploymentConfigId;
            IsActive = parent.IsActive;

		}

		private string _deploymentLog;
		private string _cachingStatus;
		private string _showEntityCache;
		private string _allowedUsers;

		public string DeploymentLog { get => _deploymentLog; set { _deploymentLog = value; OnPropertyChanged(); } }
		public string CachingStatus { get => _cachingStatus; set { _cachingStatus = value; OnPropertyChanged(); } }
		public string ShowEntityCache { get => _showEntityCache; set { _showEntityCache = value; OnPropertyChanged(); } }

		public string AllowedUsers { get => _allowedUsers; set { _allowedUsers = value; OnPropertyChanged(); } }

		public DateTime UpdateDateTime { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// `CallerMemberName` supplies the name of the calling property setter, so the grid
		/// refreshes just that column's binding.
		/// </summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
