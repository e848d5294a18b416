/*
 * Runs one named ATL QA function over a list of dataprep files and collects one result row per
 * file into a table, which is then written out as CSV. The constructor stores the file list and
 * the function name. StartTask rebuilds the table's columns and loads each file, skipping any that
 * is not a dataprep document with a query. It runs the function through AtlPreviewManager and logs
 * progress to the IDE output window. Finally it writes the CSV and shows an info box.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Dataset = System.Data.DataTable;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using System;
using Selmerel.Persistence;
using Selmerel.UserInterface.Factory;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public class AtlQaFunctions : DataModelOperation
    {
        private readonly List<string> FilesToProcess;
        private string MethodName { get; }
        private readonly Dataset FunctionOuput;
        /// <summary>
        /// Column order must match the values passed to Rows.Add in StartTask: file name, function
        /// name, the two result cells, then the full path.
        /// </summary>
        private readonly List<string> Columns = new() { "FileName", "FunctionName", "Item1", "Item2", "FilePath" };
        private string FileOutputPath = Strings.CtestDataQAFunctionOutput_csv;
        private IOutputWindow OutputWindow => IdeManager.Instance.OutputWindow;

        public AtlQaFunctions(IEnumerable<string> files, string methodName) : base()
        {
            FunctionOuput = new Dataset();
            FilesToProcess = files.ToList();
            MethodName = methodName;
        }

        public override void StartTask()
        {
            // Rows and columns are both cleared before the columns are re-added, so a second
            // StartTask call starts from an empty table instead of adding duplicate columns.
            FunctionOuput.Clear();
            FunctionOuput.Columns.Clear();
            Columns.ForEach(column => FunctionOuput.Columns.Add(new System.Data.DataColumn(column, typeof(string))));
            // The project path is passed to each function run, and its name without extension is
            // used as the output window source.
            var selectedDirectory = JaldaLinContext.ProjectController.CurrentProjectPath;
            var fileName = selectedDirectory.GetFileNameWithoutExtension();

            OutputWindow.Add(fileName, $"{MethodName} Started", TraceSeverity.Normal);

            foreach (var file in FilesToProcess)
            {
                try
                {
                    var document = new DataprepPersister().LoadXmlFromFile(file);
                    // Files that load as another document type, or with a null or empty Query, are
                    // skipped without a log entry.
                    if (document is not DataprepDocument || string.IsNullOrEmpty(document?.Query))
                        continue;

                    // Only the first row of the first returned table is read; its cells at index 1
                    // and 2 become Item1 and Item2.
                    var row = AtlPreviewManager.RunAtlTestQaFunction(functionName: MethodName, document, selectedDirectory).Tables[0].Rows[0];
                    
                    var fileNameF = file.GetFileName();

                    FunctionOuput.Rows.Add(fileNameF, MethodName, row[1], row[2], file);
                    OutputWindow.Add(fileName, $"{fileNameF} Executed Sucessfully.", TraceSeverity.Normal);
                }
                catch (Exception ex)
                {
                    // A failure on one file is logged with its message and the loop moves on, so
                    // one bad file stops neither the remaining files nor the CSV write.
                    OutputWindow.Add(fileName, ex.Message, TraceSeverity.Normal);
                }
            }

            // The CSV is written once after the loop, even when every file was skipped or failed,
            // which leaves a header-only table.
            System.IO.File.WriteAllText(FileOutputPath, Selmerel.Transfer.Server.DataTableExtensions.ToCSV(FunctionOuput));
            InfoBoxWPF.Show(MethodName + " Executed Sucessfully \n Result Stored in " + FileOutputPath);
        }

    }
}
