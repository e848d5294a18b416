/*
 * Builds a runnable Python file around user script text. CreateArguments writes a preamble that
 * loads the source CSV into Input with pandas, sets the output folders and defines LorlaviaOutput
 * and LorlaviaPlot. It then appends the user code and a footer that writes the list of produced
 * files to DestFilePath. The helpers record each file they write in DataframeList or PlotList, and
 * the footer turns those lists into a filepath and OutputType table.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class PyScriptPyArguments : PyArgumentsBase
{
    public string DestFilePath;
    public const string DataframeInitialCode =
        "import pandas as pd\nimport numpy as np\nimport matplotlib\nimport matplotlib.pyplot as plt\nsourceFile= \"{0}\"\nInput = pd.read_csv(sourceFile)";

    public const string CreateEmptyFile =
        "filepath= []\nOutputType= []\n\nd = {'filepath':filepath,'OutputType':OutputType}\noutputDataframe = pd.DataFrame( data = d )\n";

    public const string OutputDir = "OutputDir =\"{0}\"";
    public const string PlotOutputDir = "PlotOutputDir =\"{0}\"";

    public const string UserOutputCode =
        "DataframeList = []\nPlotList = []\n\ndef LorlaviaOutput(x, name):\n      DataframeList.append(OutputDir + name + \".csv\")\n      x.to_csv(OutputDir + name + \".csv\", index=False)\n\n\ndef LorlaviaPlot(plt,name):\n      PlotList.append(OutputDir + name + \".png\")\n      plt.savefig(OutputDir + name + \".png\")\n\n\n";

    public const string WritingOutputCode =
        "for i in DataframeList:\n    filepath.append(i)\n    OutputType.append(\"Dataframe\")\n\nfor i in PlotList:\n    filepath.append(i)\n    OutputType.append(\"Plot\")\n\n\nd = {'filepath':filepath,'OutputType':OutputType}\noutputDataframe = pd.DataFrame( data = d )\n";

    public const string WriteCsvOutput = "outputDataframe.to_csv(\"{0}\")\n";

    public string VisualizationFilePath;

    public override string[] FilesToCheck => [PyScriptPath, DestFilePath];

    public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
    {
        var data =(DataflowItemDataPyScript)itemdata;

        // Unlike the base, this path is not added to PathsToDelete, so DeleteTempFile does not
        // remove this temp script.
        PyScriptPath = TempFileManager.GetTempFileName("PyScript", "py");

        // A trailing slash is appended because the helpers build file paths by plain
        // concatenation. For example, C:\out becomes C:\out/ and then C:/out/ after the replace
        // below. The change is written back into the item data.
        if (ArrayExtensionMethods.GetAt(data.OutputDirectory, data.OutputDirectory.Length - 1) != '/')
        {
            data.OutputDirectory = data.OutputDirectory + "/";
        }
        
        using (var tr = new StreamWriter(PyScriptPath))
        {
            // Backslashes become forward slashes because each path lands inside a Python string
            // literal, where a backslash would start an escape sequence.
            tr.WriteLine(DataframeInitialCode, SourceFilePath.Replace("\\", "/"));
            tr.WriteLine(OutputDir, data.OutputDirectory.Replace("\\", "/"));
            tr.WriteLine(PlotOutputDir,VisualizationFilePath.Replace("\\", "/"));
            tr.WriteLine(UserOutputCode);
            tr.WriteLine(CreateEmptyFile);
            // An empty result table is written first, so DestFilePath exists before the user code
            // runs. The same write after WritingOutputCode overwrites it with the collected
            // entries.
            tr.WriteLine(WriteCsvOutput,DestFilePath.Replace("\\", "/"));
            tr.WriteLine("import warnings\nwarnings.warn(\"Execution started\")");
            tr.WriteLine(data.ScriptText);
            tr.WriteLine(WritingOutputCode);
            tr.WriteLine(WriteCsvOutput,DestFilePath.Replace("\\", "/"));
            tr.WriteLine("warnings.warn(\"Execution completed\")");
        }
    }


    public override string ToString()
    {
        return PyScriptPath ?? "";
    }
}
