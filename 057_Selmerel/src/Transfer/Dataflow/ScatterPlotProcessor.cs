/*
 * Turns mapped records into scatter-plot data for an HTML plot page. When categories or point
 * sizes are used, each record is cut down to a compact row and spooled to a temporary CSV. At end
 * of input that file is read back as embedded data blocks and then deleted. Plain x/y points, and
 * all points when a trend line is shown, are written straight to the HTML output as they arrive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

internal class ScatterPlotProcessor : BasicPlotsProcessor
{
	/// <summary>
	/// Created only when categories are enabled, so it stays null for plain x/y plots; the
	/// end-of-input code checks for null before closing, replaying and deleting its file.
	/// </summary>
	public DelimitedWriter CategoryRecordsWriter;

	private readonly ScatterProperties ScatterProperties;

	public ScatterPlotProcessor(DataflowRuntimeContext context, DataflowItemDataBasicPlots basicPlotsModel)
		: base(context, basicPlotsModel, basicPlotsModel.Layout.Meta)
	{
		ScatterProperties = (ScatterProperties)basicPlotsModel.PlotProperties;
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();
		// A size-only plot goes through the category path with a fixed category. Afterwards,
		// ContainsSizeOnly means both IncludeSize and IncludeCategories are true.
		if (ScatterProperties.IncludeSize && !ScatterProperties.IncludeCategories)
		{
			ScatterProperties.IncludeCategories = true;
			BasicPlotsModel.ContainsSizeOnly = true;
		}
		if (ScatterProperties.IncludeCategories)
		{
			CategoryRecordsWriter = new DelimitedWriter(BasicPlotsModel.AddLayoutHeaders(), TempFileManager.GetTempFileName("ScatterR", "csv"), new DelimitedWriterOptions(), Context);
			CategoryRecordsWriter.Open();
			CategoryRecordsWriter.UnhandledException += BasicPlotsTransformationProcessor_UnhandledException;
		}
	}

	public override void Process(IDataflowTask task)
	{
		base.Process(task);
		ProcessRecord(task);
	}

	private void ProcessRecord(IDataflowTask task)
	{
		object[] array = task.Mapped.Referenced[task.MapGroupIndex].GetValues().ToArray();
		int xAxisIndex = ScatterProperties.XAxisIndex;
		int yAxisIndex = ScatterProperties.YAxisIndex;
		int categoryIndex = ScatterProperties.CategoryIndex;
		int circleSizeIndex = ScatterProperties.CircleSizeIndex;
		if (double.Parse(array[xAxisIndex].ToString()) < ScatterProperties.MinX)
		{
			ScatterProperties.MinX = double.Parse(array[xAxisIndex].ToString());
		}
		if (double.Parse(array[yAxisIndex].ToString()) < ScatterProperties.MinY)
		{
			ScatterProperties.MinY = double.Parse(array[yAxisIndex].ToString());
		}
		// flag records whether array was replaced by a compact row. While it stays false, array
		// keeps the full mapped values and the axis indices still apply to it.
		bool flag = true;
		if (BasicPlotsModel.ContainsSizeOnly)
		{
			// Every size-only point gets the literal category "Data", which makes a single series.
			array = new object[4]
			{
				array[xAxisIndex],
				array[yAxisIndex],
				array[circleSizeIndex],
				"Data"
			};
		}
		else if (ScatterProperties.IncludeCategories && ScatterProperties.IncludeSize)
		{
			array = new object[4]
			{
				array[xAxisIndex],
				array[yAxisIndex],
				array[circleSizeIndex],
				array[categoryIndex]
			};
		}
		else if (ScatterProperties.IncludeCategories)
		{
			array = new object[3]
			{
				array[xAxisIndex],
				array[yAxisIndex],
				array[categoryIndex]
			};
		}
		else
		{
			flag = false;
		}
		if (ScatterProperties.IncludeCategories)
		{
			// Index 2 is the category in the three-column layout but the size in the four-column
			// layouts, where the category sits at index 3.
			int categoryColumn = ScatterProperties.IncludeSize ? 3 : 2;
			ReplaceNullsAndBlanksByIndex(array, categoryColumn);
			string text = $"{array[categoryColumn]}";
			if (!ScatterProperties.CategoriesData.Contains(text))
			{
				ScatterProperties.CategoriesData.Add(text);
			}
			RecordObject recordObject = new RecordObject(CategoryRecordsWriter.Layout);
			recordObject.SetValues(array.Select((object x) => (x != null) ? x.ToString().UnEscapeString() : null).ToArray());
			CategoryRecordsWriter.Process(recordObject);
		}
		// When no compact row was built, direct points are taken from the original row through the
		// axis indices. Otherwise they come from positions 0 and 1 of the compact row, which
		// always hold x and y.
		if ((!ScatterProperties.IncludeSize && !ScatterProperties.IncludeCategories) || ScatterProperties.ShowTrendLine)
		{
			if (!flag)
			{
				HTMLWriter.Write(plotProvider.GetSingleDataRecord(new[] { array[xAxisIndex], array[yAxisIndex] }));
			}
			else
			{
				HTMLWriter.Write(plotProvider.GetSingleDataRecord(new[] { array[0], array[1] }));
			}
		}
	}

	public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
	{
		// Finishing runs only for a direct call, not one raised by an end-of-input notification,
		// and only if Process ran at least once. Otherwise the base end of input is skipped as
		// well.
		if (!InvokedByEOINotification && ProcessInvoked)
		{
			ProcessScatterEOI();
			base.EndOfInput(completedPrecedingActions, endOfInputComplete);
		}
	}

	private void ProcessScatterEOI()
	{
		HTMLWriter.Write(plotProvider.StopEmbedData());
		if (CategoryRecordsWriter != null)
		{
			CategoryRecordsWriter.Close();
			WriteCategoryRecords();
		}
		if (BasicPlotsModel.PlotProperties.DataSetCount >= 10000)
		{
			BasicPlotsModel.PlotProperties.IsLarge = true;
		}
		if (CategoryRecordsWriter != null)
		{
			FilePath.DeleteFile(CategoryRecordsWriter.FilePath);
		}
	}

	private void WriteCategoryRecords()
	{
		DelimitedReader delimitedReader = new DelimitedReader(CategoryRecordsWriter.Layout, CategoryRecordsWriter.FilePath, Context);
		delimitedReader.Options.TrimStrings = false;
		delimitedReader.Open();
		string text = null;
		RecordObject recordObject;
		while ((recordObject = delimitedReader.Process()) != null)
		{
			// The category is at index 2 in three-column rows and at index 3 when size is
			// included. A new block starts whenever it differs from the previous row's, so only
			// consecutive equal categories share a block: A, A, B, A gives three blocks.
			string text2 = $"{recordObject.Values[2]}";
			if (ScatterProperties.IncludeSize)
			{
				text2 = $"{recordObject.Values[3]}";
			}
			if (text2 != text)
			{
				if (text != null)
				{
					HTMLWriter.Write(plotProvider.StopEmbedData());
				}
				HTMLWriter.Write(plotProvider.StartEmbedData());
				text = text2;
			}
			HTMLWriter.Write(plotProvider.GetSingleDataRecord(recordObject.Values));
		}
		HTMLWriter.Write(plotProvider.StopEmbedData());
		delimitedReader.Close();
	}
}
