/*
 * Collects the distinct values of one named column by joining the command texts of the given
 * commands into one script, building and fully previewing it through AtlDataflowCreator and
 * AtlPreviewEngine, and reading that column from every returned row. The first row is used to
 * check that the column exists before values are extracted. A result with no rows or an unknown
 * column raises InvalidOperationException, while a null preview result yields an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;

namespace Selmerel.TransferFlowUI
{
    public class AtlDriverValuesHelper
    {
        private readonly string Column;
        private readonly List<DataPrepUICommandInfo> CommandList;

        public AtlDriverValuesHelper(string column, List<DataPrepUICommandInfo> commandList)
        {
            Column = column;
            CommandList = commandList;
        }

        public IEnumerable<string> GetDriverValues()
        {
            var commandString = GetCompleteCommandString();
            var output = PreviewData(commandString);

            // A null result passes this check and falls through to the null-conditional below,
            // which returns an empty sequence.
            if (output != null && output.rows.Count == 0)
            {
                throw new InvalidOperationException("No records found");
            }

            var firstRowValues = output?.rows[0].values;
            if (firstRowValues == null)
            {
                return [];
            }

            // The index only confirms that the column exists; the extraction below looks values up
            // by column name.
            var columnIndex = FindColumnIndex(firstRowValues);
            if (columnIndex == -1)
            {
                throw new InvalidOperationException("Column not found");
            }

            return ExtractDistinctValues(output, columnIndex);
        }

        private string GetCompleteCommandString()
        {
            // Texts are joined with Environment.NewLine, so commands "A" and "B" become "A",
            // newline, "B". With an empty list, Aggregate has no seed and throws
            // InvalidOperationException.
            return CommandList
                .Select(command => command.CommandText)
                .Aggregate((current, next) => current + Environment.NewLine + next) ?? string.Empty;
        }

        private static AObject PreviewData(string commandString)
        {
            return new TransferFlowUI.AtlPreviewEngine(new AtlDataflowCreator(commandString).GetDataflow()).RunPreview();
        }

        private int FindColumnIndex(IEnumerable<ADataValue> firstRowValues)
        {
            int columnIndex = 0;
            foreach (var value in firstRowValues)
            {
                if (value.Name == this.Column)
                {
                    return columnIndex;
                }

                columnIndex++;
            }

            return -1;
        }

        private IEnumerable<string> ExtractDistinctValues(AObject? records, int columnIndex)
        {
            if (records == null)
            {
                return Enumerable.Empty<string>();
            }

            // The query is deferred and runs when the caller enumerates it. Each cell value is
            // turned into text with ToString before duplicates are removed.
            return records.rows.Select(row => row.values[Column].value.ToString()).Distinct();
        }
    }
}
