/*
 * Builds histogram data. AssignProperties collects the numeric value at DataIndex from each input
 * row into XAxisData, and EndOfInputCalculation turns those values into bins and writes one
 * JavaScript array row per bin to the HTML writer. The bin count and width come from a fixed
 * width, an automatic rule or a user bin count. ValidateBins then enforces the range of 2 to 100
 * bins and sets display flags. Width, Min and Max are written back to the properties, and
 * XAxisData is emptied once the rows are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class PlotHandlerHistogramDataPrep : PlotHandlerBase
{
	public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
	{
		var plotProperties = (HistogramProperties)visualizationModel.PlotProperties;
		int index = plotProperties.DataIndex;
		// Empty rows and null cells are skipped; double.Parse uses the current culture and throws
		// FormatException on a non-numeric value.
		if(obj.Length != 0 && obj[index]!= null)
			plotProperties.XAxisData.Add(double.Parse(obj[index].ToString()));
	}
	public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
	{
		var plotProperties = (HistogramProperties)(visualizationModel.PlotProperties);

		int totalCount = plotProperties.XAxisData.Count;
		int bins;
		double height;

		// Max and Min throw InvalidOperationException when no values were collected.
		double max = plotProperties.XAxisData.Max();
		double min = plotProperties.XAxisData.Min();

		if (plotProperties.IsWidthDefined)
		{
			height = plotProperties.Height;
			// With a fixed width the count is rounded up; for example, min 0, max 10 and width 3
			// give ceil(3.33) = 4 bins.
			bins = (int)(Math.Ceiling((max - min) / height));
		}
		else
		{
			bins = plotProperties.isAutoBins ? plotProperties.CalculateBins(totalCount) : plotProperties.NumberOfBins;
			height = plotProperties.Height = plotProperties.isAutoBins ? plotProperties.CalculateWidth(totalCount, max, min) : (max - min) / bins;
		}
		
		bins = ValidateBins(bins, height, plotProperties, min, max);
		// ValidateBins may store a new width when it caps the bin count at 100, so the width is
		// read back from the properties.
		height = plotProperties.Height;

		if (bins < 0)
			return;
		double lowerBound = min; 
		double upperBound = 0;
		
		var intervalInfo = new Interval(bins, height, lowerBound, upperBound);

		plotProperties.Min = intervalInfo.lowerBound;

		WriteIntervals(htmlWriter, plotProperties, intervalInfo);

		plotProperties.Max = Math.Round(intervalInfo.upperBound, 2);

		plotProperties.XAxisData = new List<double>();
	}

	private int ValidateBins(int bins, double height, HistogramProperties plotProperties, double min, double max)
	{
		if (plotProperties.isAutoBins)
		{
			if (bins > 100)
			{
				bins = 100;
				height = plotProperties.Height = (max - min) / bins;
			}
			else if (bins < 2 || height == 0)
			{
				throw new HistogramNullException(Localization.Localizable.Messages.DataPrepVisualizationCannotGenerateHistogramDueToConstantValues.Text);
			}
		}
		else
		{
			if (bins > 100)
			{
				throw new Exception(Localization.Localizable.Messages.NumberOfBinsCannotBeGreater.Text);
			}
			else if (bins < 2)
			{
				throw new Exception(Localization.Localizable.Messages.NumberOfBinsCannotBeLess.Text);
			}
		}

		// Above 50 bins the chart is marked large, and above 20 bins the axis labels are rotated
		// 45 degrees.
		if (bins > 50)
		{
			plotProperties.IsLarge = true;
		}
		if (bins > 20)
		{
			plotProperties.AxisLabelRotation = 45;
		}

		// If the bins end short of max, for example through rounding of the width, one more bin is
		// added so the largest value is still counted.
		double compare = height * bins + min;
		if (compare < max)
		{
			return bins + 1;
		}
		return bins;
	}
	
	private void WriteIntervals(HTMLWriter htmlWriter, HistogramProperties plotProperties, Interval intervalInfo)
	{
		// A step plot gets a zero-count row at the lower edge here and another at the upper edge
		// after the loop.
		if (plotProperties.plotType == PlotType.Step)
		{
			htmlWriter.Write(FormattableString.Invariant($"[{intervalInfo.lowerBound}, {intervalInfo.lowerBound}, {0}, {intervalInfo.lowerBound}],"));
		}
		var sum = 0.0;
		for (var i = 0; i < intervalInfo.bins; i++)
		{
			intervalInfo.upperBound = intervalInfo.lowerBound + intervalInfo.height;
			int count;
			// Only the first bin includes its lower bound; later bins exclude it, so a value on a
			// shared edge is counted once, in the lower bin.
			if (i == 0)
			{
				count = plotProperties.XAxisData.Where(num => num >= intervalInfo.lowerBound && num <= intervalInfo.upperBound).Count();
			}
			else
			{
				count = plotProperties.XAxisData.Where(num => num > intervalInfo.lowerBound && num <= intervalInfo.upperBound).Count();
			}

			if (plotProperties.IsCumulative)
			{
				sum += count;
			}
			else
			{
				sum = count;
			}
			// Each row is [lower, upper, count or running total, midpoint], formatted with the
			// invariant culture.
			htmlWriter.Write(FormattableString.Invariant($"[{intervalInfo.lowerBound}, {intervalInfo.upperBound}, {sum}, {(intervalInfo.upperBound+intervalInfo.lowerBound)/2}],"));
			intervalInfo.lowerBound = intervalInfo.upperBound;
		}
		if (plotProperties.plotType == PlotType.Step)
		{
			htmlWriter.Write(FormattableString.Invariant($"[{intervalInfo.upperBound}, {intervalInfo.upperBound}, {0}, {intervalInfo.upperBound}],"));
		}
	}

	public override void SetDimensions(DataflowItemDataVisualization visualizationModel, HTMLWriter htmlWriter, string[] c2)
	{
		var plotProperties = (HistogramProperties)visualizationModel.PlotProperties;
		int fieldToIgnore = plotProperties.DataIndex;
		if (plotProperties.AggregateType != AggregateType.Frequency)
		{
			plotProperties.DataFieldName = c2[fieldToIgnore];
		}
		htmlWriter.Write("const dimensions = [");

		var i = 0;
		foreach (string value in c2)
		{
			string sanitizedValue = JavaScriptEncoder.Default.Encode(value ?? string.Empty);
			if(plotProperties.AggregateType == AggregateType.Frequency || i != fieldToIgnore)
			{
				htmlWriter.Write("\"" + sanitizedValue + "\"" + ",");
			}
			i++;
		}
		htmlWriter.Write("];\n");
	}
}

public class HistogramNullException : CPException
{
	public HistogramNullException(string message) : base(message) {}

	public HistogramNullException(string message, Exception inner) : base(message, inner) {}
}
