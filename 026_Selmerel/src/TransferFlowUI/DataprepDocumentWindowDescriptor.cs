/*
 * Builds a text and structured snapshot of a data-prep document window for AI features. The
 * descriptor wraps one DocumentWindowDataprepWPF and hands its Dataprep to the base descriptor. It
 * reads the window's script editor, result grid and script panel. GetFullDescription adds the
 * trimmed script text after the base description. GetAiDataPrepWindowInfo gathers the script, the
 * grid's column names and types, the panel's commands and up to ten sample rows into one
 * AiDataPrepWindowInfo, all inside a single call on the window's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core.AI;
using Selmerel.DataTransfer;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{

    public class DataprepDocumentWindowDescriptor : DataprepDescriptor
    {
        private readonly DocumentWindowDataprepWPF _documentWindowDataprepWpf;

        public DataprepDocumentWindowDescriptor(DocumentWindowDataprepWPF documentWindowDataprepWpf) : base(documentWindowDataprepWpf.Dataprep)
        {
            _documentWindowDataprepWpf = documentWindowDataprepWpf;
        }

        public override string GetFullDescription()
        {
            var descriptionFromBaseClass = base.GetFullDescription();

            var sb = new StringBuilder();
            sb.AppendLine(descriptionFromBaseClass);
            sb.AppendLine(GetScriptText());

            return sb.ToString();
        }

        public AiDataPrepWindowInfo GetAiDataPrepWindowInfo()
        {
            // Dispatcher.Invoke runs the whole lambda synchronously on the window's UI thread and
            // hands its return value back to the caller. The helpers called inside it read the
            // editor, the grid and the panel, which are WPF controls.
            return _documentWindowDataprepWpf.Dispatcher.Invoke(() =>
            {
                _ = _documentWindowDataprepWpf.AtlResult.Grid?.SelectedColumns;
                _ = _documentWindowDataprepWpf.AtlResult.Grid?.CurrentSelectedField;
                _ = _documentWindowDataprepWpf.AtlResult.Grid?.CurrentSelectedFieldDataType;
                var windowInfo = new AiDataPrepWindowInfo
                {
                    ScriptText = GetScriptText()
                };
                windowInfo.Columns.AddRange(GetColumns());
                windowInfo.Commands.AddRange(GetCommands());
                windowInfo.SampleData.AddRange(GetSampleRows());
                return windowInfo;
            });
        }

        private string GetScriptText()
        {
            // TrimEnd drops trailing spaces and newlines, so the script text does not end in blank
            // lines when it is appended or sent.
            return _documentWindowDataprepWpf.Editor.Text.TrimEnd();
        }

        private AiDataPrepLayoutHeadersAndType[] GetColumns()
        {
            // The grid can be null, and then the header list is null too. In that case the loop is
            // skipped and an empty array comes back, not null.
            var headers = _documentWindowDataprepWpf.AtlResult.Grid?.GetColumnNamesAndDataTypes();
            var columns = new List<AiDataPrepLayoutHeadersAndType>();
            if (headers != null)
            {
                foreach (var h in headers)
                {
                    columns.Add(new AiDataPrepLayoutHeadersAndType
                    {
                        ColumnName = h.Name,
                        DataType = h.DataType.ToString()
                    });
                }
            }
            return columns.ToArray();
        }

        private AiDataPrepContextCommand[] GetCommands()
        {
            // A null ScriptPanel or a null UiCommandInfos list both give an empty command array.
            // Command is an enum-like value turned into its string form.
            var dataPrepUICommands = _documentWindowDataprepWpf.ScriptPanel?.UiCommandInfos;

            var commands = new List<AiDataPrepContextCommand>();

            if (dataPrepUICommands != null)
            {
                foreach (var dataPrepUIComm in dataPrepUICommands)
                {
                    commands.Add(new AiDataPrepContextCommand
                    {
                        Command = dataPrepUIComm.Command.ToString(),
                        CommandName = dataPrepUIComm.CommandName,
                        CommandText = dataPrepUIComm.CommandText,
                        IsSelected = dataPrepUIComm.IsSelected
                    });
                }
            }

            return commands.ToArray();
        }

        private string[] GetSampleRows()
        {
            var rows = _documentWindowDataprepWpf.AtlResult.Grid?.Items;
            var sampleRows = new List<string>();

            if (rows != null)
            {
                var rowCount = 0;
                // Null items are skipped and not counted, and the loop stops once ten rows are
                // kept. For example, with items null, r1, …, r12 the result is r1 through r10.
                foreach (var row in rows)
                {
                    if (row != null)
                    {
                        // Each item is cast to DataRowView, so the grid's items must be rows of a
                        // DataView. Field values are joined with bare commas and no quoting: a row
                        // holding 7 and "Oslo" becomes "7,Oslo".
                        var r = string.Join(",", ((System.Data.DataRowView)row).Row.ItemArray);
                        sampleRows.Add(r);
                        rowCount++;
                        if (rowCount >= 10)
                        {
                            break;
                        }
                    }
                }
            }
            return sampleRows.ToArray();
        }
    }


}
