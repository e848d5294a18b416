/*
 * Adds an Excel destination with the current action's layout. It sets the path, worksheet and
 * start address from the command's file info and always writes a header row.
 */
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class AtlWriteToExcelBuilder : AtlCommandFlowBuilder
    {
        public AtlWriteToExcelBuilder(AtlCommand command) : base(command)
        {
        }

        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var command = (AtlWriteToExcel)Command;
            var fileInfo = (AtlExcelFileInfo)command.FileInfo;
            var path = fileInfo.FilePath.ComputedValue.ToString();

            var destination = context.AddActionWithSameLayout(command, "ExcelDest", context.GetUniqueActionNameFromActionNameProvider(command), true);
            var destinationDetail = (DataflowItemDataDestinationExcel)destination.ItemData;
            destinationDetail.FilePath = path;
            var excelLayout = (ExcelLayout)destinationDetail.Layout;

            destinationDetail.FirstRowContainsHeaders = true;
            // Worksheet and start address stay null when they are not given.
            destinationDetail.Worksheet= fileInfo.Worksheet?.ComputedValue?.ToString();
            excelLayout.WriterOptions.StartAddress = fileInfo.StartAddress?.Value?.ToString();
            // Appending is switched on exactly when the file path is interpolated.
            excelLayout.WriterOptions.Append = fileInfo.FilePath.IsInterpolated;

            return destination;
        }
    }
}
