/*
 * Shows the outcome of one dataflow regression run and lets the user drill into it. Assigning
 * DataflowRegressionResults fills the labels and rebuilds the grid rows, one per action. Each row
 * gets the baseline and current monitoring figures, found by matching action names in the
 * monitoring info that RegressionProperties returns for the dataflow path, plus its
 * data-validation error records. The hyperlink handlers turn a clicked row back into its index in
 * FlowRegressionResults and use that index to reach the matching entry in Actions.
 * RegressionProperties must be set before DataflowRegressionResults, because the refresh reads it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Interaction logic for DocumentWindowFlowRegressionResultsWpf.xaml
	/// </summary>
	public partial class DocumentWindowFlowRegressionResultsWpf : DocumentWindowBaseWPF
	{
		public RegressionProperties RegressionProperties { get; set; }
		public DocumentWindowFlowRegressionResultsWpf(IDocumentWindow holder) : base(holder)
		{
			InitializeComponent();
			// Bindings in the XAML resolve against this window's own properties.
			DataContext = this;
		}

		private DataflowRegressionResults _dataflowRegressionResults;

		private void ButtonOpenDataflowOnClick(object sender, RoutedEventArgs e)
		{
			// Opens the dataflow that produced these results in the project.
			IdeManager.Instance.ProjectController.OpenFile(DataflowRegressionResults.DataflowFilePath);
		}

		public DataflowRegressionResults DataflowRegressionResults
		{
			get
			{
				return _dataflowRegressionResults;
			}
			set
			{
				_dataflowRegressionResults = value;
				// Every assignment rebuilds the whole view, even when the same object is assigned
				// again.
				RefreshView();
			}
		}

		private void ButtonViewBaselineTraceComparisonOnClick(object sender, RoutedEventArgs e)
		{
			// The `as` cast yields null when the stored monitoring info is not dataflow
			// monitoring, and that side of the comparison is then left unfilled.
			var baselineMonitoringInfo = RegressionProperties.GetMonitoringInfo(Selmerel.Core.RegressionType.Baseline, DataflowRegressionResults.DataflowFilePath) as DataflowMonitoringInfo;
			var currentMonitoringInfo = RegressionProperties.GetMonitoringInfo(Selmerel.Core.RegressionType.Current, DataflowRegressionResults.DataflowFilePath) as DataflowMonitoringInfo;

			// If the dockable control cannot be found, neither trace list is filled, but the
			// window is still activated below.
			var ctrl = (RegressionTraceComparisonMonitoringGridControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("TraceComparison");

			if (ctrl != null)
			{
				if (currentMonitoringInfo != null)
				{
					ctrl.currentFlowTraceControl.SetTraceEntries(currentMonitoringInfo.TraceItems,currentMonitoringInfo.Id);
				}
				if (baselineMonitoringInfo != null)
				{
					ctrl.baselineFlowTraceControl.SetTraceEntries(baselineMonitoringInfo.TraceItems,baselineMonitoringInfo.Id);
				}
			}


			IdeManager.Instance.ActivateDockableWindow("TraceComparison", true);
		}

		private void ShowCurrentProfile(object sender, RoutedEventArgs e)
		{
			var hyperlink = (System.Windows.Documents.Hyperlink)e.OriginalSource;

			var selectedData = hyperlink.DataContext as FlowRegressionResultViewModel;
			// FlowRegressionResults is built in the same order as Actions, so a row's position in
			// it is also its index into Actions.
			var index = FlowRegressionResults.IndexOf(selectedData);

			var win = (DocumentWindowProfileWPF)IdeManager.Instance.CreateDocument("DocumentWindowProfileWPF", true);
			var path = DataflowRegressionResults.Actions[index].CurrentProfilePath;
			win.Open(path);
		}

		private void ShowTrace(object sender, RoutedEventArgs e)
		{
			try
			{
				var hyperlink = (System.Windows.Documents.Hyperlink)e.OriginalSource;

				var selectedData = hyperlink.DataContext as FlowRegressionResultViewModel;
				var index = FlowRegressionResults.IndexOf(selectedData);

				var traces = LoadTraceItems(index);
				ShowTrace(traces, DataflowRegressionResults.Actions[index].ResultType);
			}
			catch (CPException ex)
			{
				InfoBoxWPF.ShowError(ex.Message);
			}
		}

		private void ShowTrace(TraceItemList traces, DataflowActionRegressionResultType dataflowActionRegressionResultType)
		{
		}

		private TraceItemList LoadTraceItems(int index)
		{
			var traceFilePath = DataflowRegressionResults.Actions[index].TraceFilePath;

			// The trace file is deserialized from XML into a TraceFile, and only its trace items
			// are kept.
			return ((Selmerel.Core.TraceFile)XmlConverter.XmlFileToClassObject(traceFilePath, typeof(TraceFile))).TraceItems;
		}

		private void ShowBaselineProfile(object sender, RoutedEventArgs e)
		{
			var hyperlink = (System.Windows.Documents.Hyperlink)e.OriginalSource;

			var selectedData = hyperlink.DataContext as FlowRegressionResultViewModel;
			var index = FlowRegressionResults.IndexOf(selectedData);

			var win = (DocumentWindowProfileWPF)IdeManager.Instance.CreateDocument("DocumentWindowProfileWPF", true);
			var path = DataflowRegressionResults.Actions[index].BaselineProfilePath;
			win.Open(path);
		}

		private void RefreshView()
		{
			labelDataflowPathValue.Content = DataflowRegressionResults.DataflowFilePath;
			LabelRegressionResultValue.Content = EnumProcessor.GetDescription(DataflowRegressionResults.ResultType);
			FillTreeView();
		}

		private ObservableCollection<FlowRegressionResultViewModel> FlowRegressionResults {get; set;}

		private void FillTreeView()
		{
			// The existing collection is cleared rather than replaced on refresh.
			if (FlowRegressionResults == null)
				FlowRegressionResults = new ObservableCollection<FlowRegressionResultViewModel>();
			else
				FlowRegressionResults.Clear();

			foreach (DataflowActionRegressionResults item in DataflowRegressionResults.Actions)
			{
				var flowRegressionResult = new FlowRegressionResultViewModel()
				{
					Action = item.Name,
					RegressionResult = item.ResultType.ToString(),
					BaselineProfile = FilePath.GetFileName(item.BaselineProfilePath),
					CurrentProfile = FilePath.GetFileName(item.CurrentProfilePath),
					FlowMonitoringInfos = new ObservableCollection<FlowMonitoringInfoViewModel>(),
					DataValidationChildren = new ObservableCollection<DataValidationChildViewModel>()
				};


				// The lookup depends only on the dataflow path, so every action gets the same two
				// infos and is matched inside them by name below.
				var baselineMonitoringInfo = RegressionProperties.GetMonitoringInfo(Selmerel.Core.RegressionType.Baseline, DataflowRegressionResults.DataflowFilePath) as DataflowMonitoringInfo;
				var currentMonitoringInfo = RegressionProperties.GetMonitoringInfo(Selmerel.Core.RegressionType.Current, DataflowRegressionResults.DataflowFilePath) as DataflowMonitoringInfo;

				var baselineAction = baselineMonitoringInfo?.Actions?.FirstOrDefault(action => action.Name.Equals(item.Name));
				var currentAction = currentMonitoringInfo?.Actions?.FirstOrDefault(action => action.Name.Equals(item.Name));

				// An action missing from the monitoring info gets a zero duration.
				var baselineTimeTicks = new TimeSpan(baselineAction?.TimeTakenTicks ?? 0);

				var currentTimeTicks = new TimeSpan(currentAction?.TimeTakenTicks ?? 0);

				if (baselineAction != null)
				{
					// Sec is processed records per second, formatted with the invariant culture so
					// the decimal separator is always a point; for example, 5000 records in 2.5 s
					// (25,000,000 ticks) gives "2000". IntTime stays empty when no initialization
					// ticks were recorded.
					var flowMonitoringInfo = new FlowMonitoringInfoViewModel
					{
						RegressionType = Localizable.Strings.Baseline,
						Input = baselineAction.InputCount.ToString(),
						Output = baselineAction.ProcessedCount.ToString(),
						Error = baselineAction.ErrorCount.ToString(),
						Time = new TimeSpan(baselineAction.TimeTakenTicks).ToString(),
						Sec = (baselineAction.ProcessedCount / baselineTimeTicks.TotalSeconds).ToString(System.Globalization.CultureInfo.InvariantCulture),
						IntTime = baselineAction.InitalizeTimeTicks != 0
							  ? new TimeSpan(baselineAction.InitalizeTimeTicks).ToString()
							  : string.Empty,
					};

					flowRegressionResult.FlowMonitoringInfos.Add(flowMonitoringInfo);
				}

				if (currentAction != null)
				{
					var flowMonitoringInfo = new FlowMonitoringInfoViewModel
					{
						RegressionType = Localizable.Strings.Current,
						Input = currentAction.InputCount.ToString(),
						Output = currentAction.ProcessedCount.ToString(),
						Error = currentAction.ErrorCount.ToString(),
						Time = new TimeSpan(currentAction.TimeTakenTicks).ToString(),
						Sec = (currentAction.ProcessedCount / currentTimeTicks.TotalSeconds).ToString(System.Globalization.CultureInfo.InvariantCulture),
						IntTime = currentAction.InitalizeTimeTicks != 0
							  ? new TimeSpan(currentAction.InitalizeTimeTicks).ToString()
							  : string.Empty
					};

					flowRegressionResult.FlowMonitoringInfos.Add(flowMonitoringInfo);
				}

				// Each validation mismatch becomes a detail child showing the record number, the
				// column, and the baseline and current values.
				foreach (RegressionDataValidatorErrorRecord record in item.ErrorRecords)
				{
					var child = new DataValidationChildViewModel
					{
						RecordNumber = record.RecordNumber.ToString(),
						RecordColumn = record.ColumnName,
						RecordBaselineValue = record.BaselineValue,
						RecordCurrentValue = record.CurrentValue,
					};

					flowRegressionResult.DataValidationChildren.Add(child);
				}

				FlowRegressionResults.Add(flowRegressionResult);
			}

			// The grid is pointed at the collection again after every rebuild.
			FlowRegressionResultDataGrid.ItemsSource = FlowRegressionResults;
		}

		private void ShowRegressionResultDetails(object sender, RoutedEventArgs e)
		{
			var toggleButton = sender as System.Windows.Controls.Primitives.ToggleButton;
			// Ignores senders that are not toggle buttons.
			if (toggleButton == null) return;

			// Shows or hides the details of the row that contains the clicked toggle.
			var parentRow = DataGridCellExtensions.FindParent<DataGridRow>(toggleButton);
			parentRow.DetailsVisibility = parentRow.DetailsVisibility == System.Windows.Visibility.Visible
				? System.Windows.Visibility.Collapsed
				: System.Windows.Visibility.Visible;
		}
	}
}
