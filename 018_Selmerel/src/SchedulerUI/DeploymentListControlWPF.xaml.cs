/*
 * Lists the current server's deployments in a data grid, keeps one row selected across rebinds,
 * and reports the chosen deployment through OnDeploymentSelectionChanged. RefreshGrid rebinds the
 * grid to Deployments and restores the row stored in _SelectedRow, while _Refresh makes
 * SelectionChanged ignore the events caused by that rebind. User selection, SelectFirstDeployment
 * and SelectDeployment all update _SelectedRow. Rows with status "Error" carry the deployment's
 * error message, and the log link opens the deployment's trace session in the
 * TransferProgressAndLog window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Selmerel.SchedulerUI
{
	public partial class DeploymentListControlWPF : BaseUserControlWPF
	{
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private Deployment _currentDeployment;
		public delegate void DeploymentSelectionChanged(Deployment deployment);
		public event DeploymentSelectionChanged OnDeploymentSelectionChanged;
		/// <summary>
		/// True only while RefreshGrid rebinds the grid, so SelectionChanged leaves _SelectedRow
		/// alone during programmatic rebinding.
		/// </summary>
		private bool _Refresh;
		public string DeploymentLog { get; set; }
		double _MinColWidth = 90d;
		/// <summary>
		/// Row index that RefreshGrid reselects; it starts at 0, so the first row is chosen on the
		/// first refresh when any rows exist.
		/// </summary>
		private int _SelectedRow;
		private ObservableCollection<Deployment> _Deployments = new ObservableCollection<Deployment>();
		public DeploymentControlWPF DeploymentControl;
		public DeploymentListControlWPF()
		{
			InitializeComponent();
			if (DesignMode) return;
			BuildGrid();
			DataContext = this;
			selmerelDataGridView1.ItemsSource = Deployments;
			selmerelDataGridView1.SelectionChanged += SelmerelDataGridView1_SelectionChanged;
			selmerelDataGridView1.LoadingRow += SelmerelDataGridView1_LoadingRow;
			// Only LoadingRow is detached on unload and attached again on load; SelectionChanged
			// stays subscribed.
			Unloaded += DeploymentListControlWPF_Unloaded;
			Loaded += (s, e) =>
			{
				// Detaching first keeps the handler from being attached twice when Loaded fires
				// without a prior Unloaded.
				DeploymentListControlWPF_Unloaded(s, e);
				selmerelDataGridView1.LoadingRow += SelmerelDataGridView1_LoadingRow;
			};
		}

		private void DeploymentListControlWPF_Unloaded(object sender, RoutedEventArgs e)
		{
			selmerelDataGridView1.LoadingRow -= SelmerelDataGridView1_LoadingRow;
		}

		private void SelmerelDataGridView1_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			var deployment = e.Row.Item as Deployment;
			// Runs as each row is realized, so rows scrolled into view later are marked too.
			if (deployment.Status == "Error")
				e.Row.SetRowErrorMessage(deployment.ErrorInfo?.Message);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ObservableCollection<Deployment> Deployments
		{
			get => _Deployments;
			set
			{
				// A non-empty value is copied into a new collection, and each item's UpdateDtTm is
				// converted to local time on the same Deployment objects; null or empty is stored
				// as given.
				if (value != null && value.Count > 0)
				{
					_Deployments = new ObservableCollection<Deployment>(value.Select(deploymentItem =>
				{
					deploymentItem.UpdateDtTm = deploymentItem.UpdateDtTm.ToLocalTimeWithMinMaxCheck();
					return deploymentItem;
				}));
				}
				else
				{
					_Deployments = value;
				}

				// Every assignment rebinds the grid and reselects _SelectedRow.
				RefreshGrid();
			}
		}

		public int SelectedDeploymentCount => selmerelDataGridView1.SelectedRows.GetCount();

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<Deployment> SelectedDeployments => selmerelDataGridView1.SelectedItems.Cast<Deployment>().ToList();

		public Deployment CurrentDeployment
		{
			get => _currentDeployment;
			set
			{
				_currentDeployment = value;
				OnDeploymentSelectionChanged?.Invoke(value);
			}
		}

		private bool RemoveInvoked()
		{
			return SelectedDeployments.IndexOf(x => x.Name == "PublishingDashboardGraphs" || x.Name == "Dashboards") > -1;

		}


		public async Task<Deployment[]> LoadDeployments()
		{

			var deployments = await ServerAsync.LoadDeploymentsAsync();
			// The setter converts the update times and refreshes the grid; ItemsSource is then
			// bound again to the stored collection.
			Deployments = new ObservableCollection<Deployment>(deployments);
			selmerelDataGridView1.ItemsSource = null;
			selmerelDataGridView1.ItemsSource = Deployments;
			return Deployments.ToArray();
		}

		public void MonitorDeployment(long traceSessionId, string title, string toolTip)
		{
			// Zero means the deployment has no trace session yet, so a message is shown instead of
			// a log.
			if (traceSessionId == 0)
			{
				InfoBoxWPF.ShowMessage(Messages.NoDeploymentLogIsAvailableYet.Text);
				return;
			}

			// The control is typed dynamic, so AddTraceProcess is resolved at run time; nothing
			// happens when the window's control is not found.
			dynamic innerControl = IdeManager.Instance.GetDockableWindowInnerControl("TransferProgressAndLog");
			if (innerControl != null)
			{
				innerControl.AddTraceProcess(traceSessionId, title, toolTip);
				IdeManager.Instance.ActivateDockableWindow("TransferProgressAndLog", false);
			}
		}

		internal bool CanRefreshTree(bool check)
		{
			// With check false the answer is true; otherwise it is false only when the stored row
			// exists and its deployment has an error message. Example: _SelectedRow 2 with 3 items
			// tests the third item, while 5 with 3 items returns true.
			if (!check) return true;
			var result = true;
			if (_SelectedRow > -1)
				if (selmerelDataGridView1?.Items.Count > _SelectedRow)
				{
					result = string.IsNullOrEmpty((selmerelDataGridView1.Items[_SelectedRow] as Deployment)?.ErrorInfo?.Message);
				}

			return result;
		}

		private async void SelmerelDataGridView1_RowsRemoved(object sender, DataGridRowEventArgs e)
		{
			if (_Refresh || DeploymentControl == null) return;
			await DeploymentControl.DeleteCurrentDeployment();
		}

		public void SelectFirstDeployment()
		{
			if (selmerelDataGridView1.Items.Count > 0)
			{
				_SelectedRow = 0;
				RefreshGrid();
			}
		}

		public void SelectDeployment(Deployment deployment)
		{
			foreach (var item in selmerelDataGridView1.Items)
			{
				if (item is Deployment)
				{
					// Matches by Name, not by reference, so an equal-named instance from a
					// reloaded list still finds its row; the first match wins.
					if (((Deployment) item).Name == deployment.Name)
					{
						_SelectedRow = selmerelDataGridView1.Items.IndexOf(item);
						RefreshGrid();
						break;
					}
				}
			}
		}

		private void DeploymenLogClicked(Deployment deployment)
		{
			if (deployment == null) return;
			MonitorDeployment(deployment.TraceSessionId, $"{deployment.TraceSessionId} - Deployment log for {deployment.Name}", "");
		}

		private void SelmerelDataGridView1_SelectionChanged(object sender, EventArgs e)
		{
			if (_Refresh) return;
			if (selmerelDataGridView1.SelectedItem == null) return;
			if (!(selmerelDataGridView1.SelectedItem is Deployment deployment)) return;
			// Storing the index lets RefreshGrid restore this row after the next rebind.
			_SelectedRow = selmerelDataGridView1.SelectedIndex;
			CurrentDeployment = deployment;
			OnDeploymentSelectionChanged?.Invoke(CurrentDeployment);
		}

		private void AddTextColumnWithBinding(string columnName, string binding)
		{
			var column = selmerelDataGridView1.AddTextColumn(columnName, binding, true);
			column.MinWidth = _MinColWidth;
		}

		private void BuildGrid()
		{
			// Clearing first leaves exactly nine columns, with the log hyperlink fourth.
			selmerelDataGridView1.Columns.Clear();
			this.AddTextColumnWithBinding(Strings.ID1, "Id");
			this.AddTextColumnWithBinding(Strings.Name1, "Name");
			this.AddTextColumnWithBinding(Strings.Status, "Status");
			this.AddHyperlinkColumn(Strings.DeploymentLog);
			this.AddTextColumnWithBinding(Strings.Server, "ServerName");
			this.AddTextColumnWithBinding(Strings.CreatedBy, "CreatedBy");
			this.AddTextColumnWithBinding(Strings.UpdatedBy, "UpdatedBy");
			this.AddTextColumnWithBinding(Strings.Updated, "UpdateDtTm");
			this.AddTextColumnWithBinding(Strings.Comment, "Comment");
			selmerelDataGridView1.GridLinesVisibility = DataGridGridLinesVisibility.All;
			selmerelDataGridView1.ColumnSizingType = ColumnInitialSizing.LastColumnFill;
			// Row height is fixed at 20 only on Windows; elsewhere it is left unchanged.
			if (JaldaLinContext.IsWindows)
			{
				selmerelDataGridView1.RowHeight = 20;
			}
		}

		private void AddHyperlinkColumn(string header)
		{
			var hyperlinkColumn = new DataGridTemplateColumn();

			hyperlinkColumn.Header = header;
			hyperlinkColumn.CellTemplate = (DataTemplate) Resources["HyperlinkTemplate"];
			hyperlinkColumn.MinWidth = _MinColWidth;

			selmerelDataGridView1.Columns.Add(hyperlinkColumn);
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			// The link opens the log of the row the link sits in.
			DeploymenLogClicked((sender as FrameworkContentElement)?.DataContext as Deployment ?? CurrentDeployment);
			// The row's deployment is used, or CurrentDeployment when the sender's data context is
			// not a Deployment; marking the event handled stops the hyperlink from navigating by
			// itself.
			e.Handled = true;
		}

		public void RefreshGrid()
		{
			// Raised before ItemsSource is cleared and lowered only at the end, so both the clear
			// and the rebind are covered.
			_Refresh = true;
			selmerelDataGridView1.ItemsSource = null;
			selmerelDataGridView1.ItemsSource = Deployments;
			// An index past the end, such as 3 with three items, selects nothing, and
			// CurrentDeployment then takes the grid's SelectedItem as it stands.
			if (_SelectedRow < selmerelDataGridView1.Items.Count)
			{
				// Item and index are both set, and the row is scrolled into view so the restored
				// selection is visible.
				selmerelDataGridView1.SelectedItem = Deployments[_SelectedRow];
				selmerelDataGridView1.SelectedIndex = _SelectedRow;
				selmerelDataGridView1.ScrollIntoView(selmerelDataGridView1.Items[_SelectedRow]);
			}
			CurrentDeployment = selmerelDataGridView1.SelectedItem as Deployment;
			OnDeploymentSelectionChanged?.Invoke(CurrentDeployment);
			_Refresh = false;
		}
	}
}
