/*
 * Turns a contingency-table dataflow item into the argument string for ContingencyTable.R.
 * CreateArguments sets the script name and maps the contingency, margin and preview enums to the
 * literal text the script receives, then calls the base CreateArguments. ToString writes the
 * script path followed by one double-quoted, comma-separated list of 'Name' = value pairs.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class ContingencyTableRArguments : RArgumentsBase
{
	public string ContingencyType_str;

	public string DestinationFileForGraph;

	public string DestinationFilePath;

	public string MarginType_str;

	public string PreviewType_str;

	public override string[] FilesToCheck => new string[1] { DestinationFilePath };

	public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
	{
		// The cast throws InvalidCastException when itemdata is any other item type.
		DataflowItemDataContingencyTable dataflowItemDataContingencyTable = (DataflowItemDataContingencyTable)(object)itemdata;
		RScriptResourceName = "ContingencyTable.R";
		ContingencyType_str = GetContingencyTypeString(dataflowItemDataContingencyTable.ContingencyType);
		MarginType_str = GetMarginTypeString(dataflowItemDataContingencyTable.MarginType);
		PreviewType_str = GetPreviewTypeString(dataflowItemDataContingencyTable.previewType);
		base.CreateArguments(dataflowItemDataContingencyTable);
	}

	public override string ToString()
	{
		// Values are inserted as they are, with no quoting of their own; only the whole pair list
		// is wrapped in one set of double quotes.
		return string.Concat(RScriptPath + " \"" + $"'SourceFilePath'= {SourceFilePath}," + $"'ContingencyType' = {ContingencyType_str}," + $"'MarginType' = {MarginType_str}," + $"'PreviewType' = {PreviewType_str}," + $"'DestinationFileForGraph' = {DestinationFileForGraph}," + $"'DestinationFilePath'= {DestinationFilePath}", "\"");
	}

	public static string GetMarginTypeString(MarginType marginType)
	{
		// Row_Wise gives "1" and Column_Wise gives "2"; None and any other value give the R
		// literal NULL.
		return (marginType != MarginType.None) ? ((marginType != MarginType.Row_Wise) ? ((marginType != MarginType.Column_Wise) ? "NULL" : "2") : "1") : "NULL";
	}

	public static string GetPreviewTypeString(StatsPreviewType previewType)
	{
		// Only ViewModelInfo sends "ModelInfo"; every other preview type sends NULL.
		return (previewType == StatsPreviewType.ViewModelInfo) ? "ModelInfo" : "NULL";
	}

	public static string GetContingencyTypeString(ContingencyType contingencyType)
	{
		// An unlisted value falls back to "contingency", the same text as Contingency.
		return contingencyType switch
		{
			ContingencyType.Contingency => "contingency", 
			ContingencyType.ContingencyFrequency => "contingencyFreq", 
			ContingencyType.ContingencyPercentage => "contingencyPercent", 
			_ => "contingency", 
		};
	}
}
