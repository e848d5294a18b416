/*
 * Adds a delimited-file destination that takes the current action's layout. It fills in the file
 * path, header row and delimiters from the command's file info, and the default delimiters are
 * used when none are given.
 */
using System.IO;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class AtlWriteToDelimitedBuilder : AtlCommandFlowBuilder
    {
        public AtlWriteToDelimitedBuilder(AtlCommand command) : base(command)
        {
        }

        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var command = (AtlWriteToDelimited)Command;
            var fileInfo = (AtlDelimitedFileInfo)command.FileInfo;
            var destination = context.AddActionWithSameLayout(command, "DelimitedDest", context.GetUniqueActionNameFromActionNameProvider(command), true);
            var destinationDetail = (DataflowItemDataDestinationDelimited)destination.ItemData;
            var delimiters = fileInfo.FileDelimiters ?? FileDelimiters.GetDefaultDelimiters();

            destinationDetail.FilePath = fileInfo.FilePath.ComputedValue.ToString();
            destinationDetail.FirstRowContainsHeaders = true;
            destinationDetail.FieldDelimiter = delimiters.GetColumnDelimiterValue();
            destinationDetail.RecordDelimiter = delimiters.GetRowDelimiterValue();

            var delimitedLayout = (DelimitedLayout)destinationDetail.Layout;

            // Append is only ever set to true here. When the command does not append, the layout's
            // existing setting is left as it is.
            if (fileInfo.IsAppend)
            {
                delimitedLayout.WriterOptions.Append = fileInfo.IsAppend;
            }

            return destination;
        }
    }
}
