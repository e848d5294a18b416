/*
 * Turns an analytics card's query into HTML graphs. GetHtml builds a dataflow from the card's full
 * query and runs it through a DataflowPreviewEngine, passing the card's record count. It then
 * copies the string values of the returned data set into the iterator's graph and model-info lists
 * and asks the iterator for the current graph. A stop flag is shared with the engine, so a stopped
 * run adds nothing and hides its error, while any other failure is recorded on the iterator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.Visualization;
using Selmerel.VisualizationDashboard;

namespace Selmerel.QueryEditor;

public class AnalyticsRuntimeInvoker
{
	private DataflowPreviewEngine _previewEngine;
	private bool _stopPreviewEngineRequest;
	protected AnalyticsCardDetails CardDetails { get; }
	private StatsPreviewType PreviewType { get; }
	private GraphIterator Iterator { get; }

	/// <summary>
	/// Null assignments are ignored, so the previous engine is kept. Each new engine receives the
	/// current stop flag, so a stop requested before the engine exists still applies to it.
	/// </summary>
	private DataflowPreviewEngine PreviewEngine
	{
		get => _previewEngine;
		set
		{
			if (value == null)
			{
				return;
			}

			_previewEngine = value;
			_previewEngine.StopRequested = StopPreviewEngineRequest;
		}
	}

	/// <summary>
	/// Kept in step with the engine's StopRequested whenever an engine exists.
	/// </summary>
	public bool StopPreviewEngineRequest
	{
		get => _stopPreviewEngineRequest;
		set
		{
			_stopPreviewEngineRequest = value;

			if (_previewEngine != null)
			{
				_previewEngine.StopRequested = StopPreviewEngineRequest;
			}
		}
	}

	public AnalyticsRuntimeInvoker(AnalyticsCardDetails cardDetails, GraphIterator iterator,
		StatsPreviewType previewType = StatsPreviewType.Visualize)
	{
		CardDetails = cardDetails;
		Iterator = iterator;
		PreviewType = previewType;
	}

	public string GetHtml()
	{
		if (CardDetails == null)
		{
			return "<p><center>Card Details is null, cannot generate graph.</center></p>";
		}

		string query = GetQuery();

		try
		{
			// A record count of 0 means no limit and is turned into int.MaxValue: 0 becomes
			// 2147483647, while 500 stays 500.
			int recordCount = CardDetails.RecordCount == 0 ? int.MaxValue : CardDetails.RecordCount;

			AObject? data = RunPreview(recordCount, query);
			AddGraphs(data);
			return Iterator.GetCurrentGraph();
		}
		catch (Exception e)
		{
			// When a stop was requested, any exception yields an empty string and leaves ErrorInfo
			// untouched.
			if (StopPreviewEngineRequest)
			{
				return string.Empty;
			}

			// The nested error holds the inner exception's message followed by the stack trace.
			// With no inner exception the null message adds nothing, so only the stack trace
			// remains.
			Iterator.ErrorInfo = new AnalyticsErrorInfo(e.Message,
				new AnalyticsErrorInfo(e.InnerException?.Message + e.StackTrace));
			return ShowError(e.Message, e.InnerException?.Message + e.StackTrace);
		}
	}

	private string ShowError(string message, string moreInfo)
	{
		return new AnalyticsWorkbenchErrorHtml(message, moreInfo).GetErrorHtml();
	}

	private AObject RunPreview(int recordCount, string query)
	{
		var dataflow = GetDataflow(query, PreviewType);
		InitializePreviewEngine(dataflow, recordCount);
		return GetPreviewData();
	}

	protected virtual Selmerel.Transfer.Dataflow.DataflowDocument GetDataflow(string query, StatsPreviewType previewType)
	{
		var dataflowCreator = new WorkbenchDataflowCreator(query, CardDetails, PreviewType);
		return dataflowCreator.GetDataflow();
	}

	private string GetQuery()
	{
		return CardDetails?.FullQuery;
	}

	private void InitializePreviewEngine(Selmerel.Transfer.Dataflow.DataflowDocument dataflow, int recordCount)
	{
		PreviewEngine = new DataflowPreviewEngine(dataflow, dataflow.PreviewAction?.Name, DataPreviewType.Data, false,
			recordCount);
	}

	private AObject GetPreviewData()
	{
		return PreviewEngine?.GetViewData();
	}

	private void AddGraphs(AObject data)
	{
		if (StopPreviewEngineRequest)
		{
			return;
		}


		// Null data, which is also what results when no engine was created, adds one no-data error
		// HTML entry to Graphs.
		if (data == null)
		{
			Iterator.Graphs.Add(new NoDataRecordsErrorHtml().GetErrorHtml());
			return;
		}

		var dataSet = GetDataset(data);

		void AddToGraphList(List<string> graphList, int tableIndex)
		{
			foreach (var row in GetData(dataSet, tableIndex))
			{
				if (row.ToString() is { } graph)
				{
					graphList.Add(graph);
				}
			}
		}

		// Graphs come from table 2 and model infos from table 3, using only column 1 of each row;
		// rows whose ToString gives null are skipped.
		AddToGraphList(Iterator.Graphs, 2);

		// Model infos are read only when the card's item data implements ISupportsModelInfo.
		if (CardDetails?.ItemData is ISupportsModelInfo)
		{
			AddToGraphList(Iterator.ModelInfos, 3);
		}
	}

	private static DataSet GetDataset(AObject data)
	{
		return data.ToDataSet();
	}

	/// <summary>
	/// Because this is an iterator, the table lookup and row reads run only when the caller
	/// enumerates, so a missing table surfaces there rather than at the call.
	/// </summary>
	internal static IEnumerable<object> GetData(DataSet dataSet, int tableIndex)
	{
		var table = dataSet.Tables[tableIndex];

		foreach (DataRow row in table.Rows)
		{
			yield return row[1];
		}
	}
}
