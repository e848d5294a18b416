/*
 * Supplies PreAnalyticsTesting.R with the source file, six result file paths and the response
 * column index. CreateArguments sets the script name and Yindex before calling the base
 * CreateArguments. ToString writes them as 'Name'= value pairs in one double-quoted argument, and
 * FilesToCheck lists all six output paths.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class PreAnalyticsTestingRArguments : RArgumentsBase
{
	public string AndersonFilePath;

	public string BPTestFilePath;

	public string NormalityFilePath;

	public string OutlierFilePath;

	public string ResidualsFittedTestFile;

	public string VIFFilePath;

	public int Yindex;

	public override string[] FilesToCheck => new string[6] { NormalityFilePath, BPTestFilePath, VIFFilePath, OutlierFilePath, ResidualsFittedTestFile, AndersonFilePath };

	public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
	{
		DataflowItemDataPreAnalyticsTesting dataflowItemDataPreAnalyticsTesting = (DataflowItemDataPreAnalyticsTesting)(object)itemdata;
		RScriptResourceName = "PreAnalyticsTesting.R";
		Yindex = GetYIndex(dataflowItemDataPreAnalyticsTesting);
		// Passes the original itemdata, which is the same object as the cast variable.
		base.CreateArguments(itemdata);
	}

	public override string ToString()
	{
		return string.Concat(RScriptPath + " \"" + $"'SourceFilePath'= {SourceFilePath}," + $"'NormalityFilePath'= {NormalityFilePath}," + $"'BPTestFilePath'= {BPTestFilePath}," + $"'VIFFilePath'= {VIFFilePath}," + $"'ResidualsFittedTestFile'= {ResidualsFittedTestFile}," + $"'OutlierFilePath'= {OutlierFilePath}," + $"'AndersonFilePath'= {AndersonFilePath}," + $"'Yindex'= {Yindex}", "\"");
	}
}
