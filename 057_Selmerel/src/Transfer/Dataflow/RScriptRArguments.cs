/*
 * Writes user R code into a temp script, wrapped with a preamble that reads the source CSV into
 * Input with readr. The preamble also defines OutputDir, PlotOutputDir and the LorlaviaOutput and
 * LorlaviaPlot helpers, and warnings mark where execution starts and ends. Unlike the base, it
 * writes the script directly instead of copying a resource.
 */
using System;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class RScriptRArguments : RArgumentsBase
{
    public string DestFilePath;
    public const string DataframeInitialCode ="library(readr)\nsourceFile<- \"{0}\"\nInput<- read_csv(sourceFile)";
    public const string CreateEmptyFile = "filepath= c()\nOutputType= c()\n\noutputDataframe<- data.frame(filepath, OutputType)\n";
    public const string OutputDir = "OutputDir <-\"{0}\"";
    public const string PlotOutputDir = "PlotOutputDir <-\"{0}\"";
    /// <summary>
    /// LorlaviaOutput writes its data frame to OutputDir, which holds DestFilePath. LorlaviaPlot
    /// opens a PNG device on PlotOutputDir, 480 by 480 by default.
    /// </summary>
    public const string UserOutputCode = "DataframeList<<- c()\nPlotList<<- c()\n\nLorlaviaOutput<-function(x){\n      write.csv(x, OutputDir,row.names = FALSE)\n}\n\nLorlaviaPlot<-function(W = 480,H = 480){\n      png(PlotOutputDir,W,H)\n}\n\n";

    public string VisualizationFilePath;

    public override string[] FilesToCheck => [RScriptPath];
    
    public override void CreateArguments(
        DataflowItemDataMultiGroupTransformation itemdata)
    {
        var data =(DataflowItemDataRScript)itemdata;

        RScriptPath = TempFileManager.GetTempFileName("RScript", "R");
        
        using (var tr = new StreamWriter(RScriptPath))
        {
            tr.WriteLine(DataframeInitialCode, SourceFilePath.Replace("\\", "/"));
            // OutputDir receives DestFilePath, not a folder, so LorlaviaOutput writes straight to
            // that file.
            tr.WriteLine(OutputDir, DestFilePath.Replace("\\", "/"));
            tr.WriteLine(PlotOutputDir, VisualizationFilePath.Replace("\\", "/"));
            tr.WriteLine(UserOutputCode);
            tr.WriteLine(CreateEmptyFile);
            tr.WriteLine("warning(\"Execution started\")");
            // Non-breaking spaces are removed from the user code before it is written.
            tr.WriteLine(data.ScriptText.Replace("\u00A0", ""));
            tr.WriteLine("warning(\"Execution completed\")");
        }
    }


    public override string ToString()
    {
        return RScriptPath ?? "";
    }
}
