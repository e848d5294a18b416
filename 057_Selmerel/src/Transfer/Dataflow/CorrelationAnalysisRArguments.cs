/*
 * Builds the argument string for CorrelationAnalysis.R from a correlation-analysis item.
 * CreateArguments maps the method, null-handling and correlation-type enums to R text. When
 * ordering is requested, it also records the 1-based layout positions of the chosen columns in
 * colNo, and the ordered levels of each column in orderedOrdinals. ToString then writes every
 * value as a 'name' = value pair inside one double-quoted argument after the script path.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class CorrelationAnalysisRArguments : RArgumentsBase
{
	public string _MethodType;

	/// <summary>
	/// colNo starts empty and is only appended to, never reset, so a second CreateArguments call on
	/// the same object extends the earlier list.
	/// </summary>
	public string colNo = "";

	public string CorrelationFunction;

	public string defaultOrdinal;

	public string DestinationFilePath;

	public string DestinationPValuePath;

	public string DestinationStatPath;

	public string DestinationStdErrorPath;

	public string NullTreatment;

	public string Order;

	public string orderedOrdinals;

	public override string[] FilesToCheck => new string[1] { DestinationFilePath };

	public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
	{
		DataflowItemDataCorrelationAnalysis dataflowItemDataCorrelationAnalysis = (DataflowItemDataCorrelationAnalysis)(object)itemdata;
		_MethodType = GetMethodTypeString(dataflowItemDataCorrelationAnalysis.MethodType);
		NullTreatment = GetTreatmentofNullString(dataflowItemDataCorrelationAnalysis.TreatmentOfNull);
		CorrelationFunction = GetCorrelationType(dataflowItemDataCorrelationAnalysis.CorrelationType);
		// Ordering is used only when the Order flag is set and the item uses heterogenous
		// correlation, Spearman or Kendall. Otherwise Order is "FALSE", colNo stays "" and
		// orderedOrdinals stays null.
		if (dataflowItemDataCorrelationAnalysis.Order && ((dataflowItemDataCorrelationAnalysis.CorrelationType == CorrelationType.HeterogenousCorrelation || dataflowItemDataCorrelationAnalysis.MethodType == MethodType.SpearmansRankCorrelationCoeffcient) || dataflowItemDataCorrelationAnalysis.MethodType == MethodType.KendallTauCoefficient))
		{
			Order = "TRUE";
			int num = 0;
			foreach (string item in dataflowItemDataCorrelationAnalysis.ColumnList)
			{
				// IndexOf is 0-based and returns -1 for a name not in the layout, so such a column
				// is written as 0. Example: columns at layout indexes 2 and 5 give colNo "3 6 ".
				int num2 = 1 + dataflowItemDataCorrelationAnalysis.Layout.Fields.IndexOf(item);
				colNo = colNo + num2 + " ";
				num++;
			}
			// Cleared here because SetOrderingOrdinals only appends to it.
			orderedOrdinals = "";
			SetOrderingOrdinals(dataflowItemDataCorrelationAnalysis);
		}
		else
		{
			Order = "FALSE";
		}
		// Set from DefaultOrdinals whether or not ordering is active.
		defaultOrdinal = ((!dataflowItemDataCorrelationAnalysis.DefaultOrdinals) ? "FALSE" : "TRUE");
		RScriptResourceName = "CorrelationAnalysis.R";
		base.CreateArguments(dataflowItemDataCorrelationAnalysis);
	}

	/// <summary>
	/// Pairs each lookup list with ColumnList by position. For ranks 1 through the list's Count, it
	/// appends the IncomingValue whose OurValue equals that rank, followed by "@", and closes each
	/// list with "%". Example: {("low","1"),("high","2")} gives "low@high@%". A rank with no entry
	/// is skipped, and for a repeated rank only the first entry counts.
	/// </summary>
	public void SetOrderingOrdinals(DataflowItemDataCorrelationAnalysis itemData)
	{
		int num = 0;
		foreach (LookupList listOfLookup in itemData.ListOfLookup)
		{
			int num2 = 1;
			// The check runs before a list is processed, so at most ColumnList.Count lists
			// contribute.
			if (num >= itemData.ColumnList.Count)
			{
				break;
			}
			string text = "";
			while (num2 <= listOfLookup.Count)
			{
				foreach (Lookup item in (IEnumerable<Lookup>)listOfLookup)
				{
					if (item.OurValue == num2.ToString())
					{
						text = text + item.IncomingValue + "@";
						break;
					}
				}
				num2++;
			}
			orderedOrdinals = orderedOrdinals + text + "%";
			num++;
		}
	}

	public override string ToString()
	{
		return string.Concat(RScriptPath + " \"" + $"'SourceFilePath'= {SourceFilePath}," + $"'CorrelationType' = {CorrelationFunction}," + $"'DestinationFilePath'= {DestinationFilePath}," + $"'PValueFilePath' = {DestinationPValuePath}," + $"'StatisticsFilePath' = {DestinationStatPath}," + $"'StdErrorsFilePath' = {DestinationStdErrorPath}," + $"'MethodType'= {_MethodType}," + $"'NullTreatment'= {NullTreatment}," + $"'order' = {Order}," + $"'factorialParam' = {colNo}," + $"'levelsParm' = {orderedOrdinals}," + $"'defaultOrdinal' = {defaultOrdinal}", "\"");
	}

	public static string GetCorrelationType(CorrelationType correlationType)
	{
		// An unlisted value is sent as "Correlation".
		return correlationType switch
		{
			CorrelationType.Correlation => "Correlation", 
			CorrelationType.CorrelationSigValues => "CorrelationSigValues", 
			CorrelationType.Covariance => "Covariance", 
			CorrelationType.HeterogenousCorrelation => "HeterogenousCorrelation", 
			CorrelationType.PartialCorrelation => "PartialCorrelation", 
			_ => "Correlation", 
		};
	}

	public static string GetMethodTypeString(MethodType methodType)
	{
		// An unlisted method stays "pearson".
		string result = "pearson";
		switch (methodType)
		{
		case MethodType.PearsonsCorrelationCoefficient:
			result = "pearson";
			break;
		case MethodType.SpearmansRankCorrelationCoeffcient:
			result = "spearman";
			break;
		case MethodType.KendallTauCoefficient:
			result = "kendall";
			break;
		case MethodType.PolychoricCoefficient:
			result = "polychoric";
			break;
		case MethodType.PolyserialCoefficient:
			result = "polyserial";
			break;
		}
		return result;
	}

	public static string GetTreatmentofNullString(TreatmentOfNull nullTreatment)
	{
		// The first three values are R's cor use options. Mean, Median and Interpolate are passed
		// as their own names, and an unlisted value stays "all.obs".
		string result = "all.obs";
		switch (nullTreatment)
		{
		case TreatmentOfNull.MissingValue:
			result = "all.obs";
			break;
		case TreatmentOfNull.ListwiseDeletion:
			result = "complete.obs";
			break;
		case TreatmentOfNull.PairwiseDeletion:
			result = "pairwise.complete.obs";
			break;
		case TreatmentOfNull.Mean:
			result = "Mean";
			break;
		case TreatmentOfNull.Median:
			result = "Median";
			break;
		case TreatmentOfNull.Interpolate:
			result = "Interpolate";
			break;
		}
		return result;
	}
}
