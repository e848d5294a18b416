/*
 * Converts a write-to-Excel ATL command into the item data shown by the WPF Excel-destination
 * editor, and converts that item data back into a command. BuildControl coalesces missing
 * file-info parts to empty values, builds an ExcelLayout from the path, start address and append
 * setting, and sets the worksheet on the item data itself. CurrentCommandInstance reads the
 * editor's Action, builds a new file info from the item's path and writer options, and wraps it in
 * a new command each time it is read. A worksheet name is stored in double quotes on the command
 * and has them removed again on load.
 */
using System;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepWriteWPF;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public class DataPrepWriteExcelCommandControl : DataPrepBaseControlWPF
    {
        /// <summary>
        /// A new command is built on every read, from the editor's current Action.
        /// </summary>
        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

        protected override Type EditorControlType => typeof(WriteExcelSettingsControlWPF);

        private WriteExcelSettingsControlWPF WriteExcelSettingsControl =>
            (WriteExcelSettingsControlWPF)editorControl;

        private AtlCommand BuildCurrentCommandInstance()
        {
            if (WriteExcelSettingsControl.Action is not DataflowItemDataDestinationExcel
                dataflowItemDataDestinationExcel)
            {
                // A null Action, or an item of another kind, produces an AtlNullCommand.
                return new AtlNullCommand();
            }

            var fileInfoFromItemData = ExtractFileInfoFromItemData(dataflowItemDataDestinationExcel);

            var writeToExcelCommand =
                BuildWriteToExcelCommandFromFileInfo(dataflowItemDataDestinationExcel, fileInfoFromItemData);

            return writeToExcelCommand;
        }

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            // Commands of any other type return here and leave the editor unchanged.
            if (!(commandInfo.Command is AtlWriteToExcel atlCommand)) return;

            var fileInfoFromCommand = ExtractFileInfoFromAtlCommand(atlCommand);
            var excelLayout = BuildExcelLayoutFromAtlExcelFileInfo(fileInfoFromCommand);
            var itemData = BuildItemDataDestinationExcelFromLayout(excelLayout, fileInfoFromCommand, atlCommand);

            // CommandInfo is assigned before Action, so the editor already knows the command when
            // it receives the item data.
            WriteExcelSettingsControl.CommandInfo = commandInfo;
            WriteExcelSettingsControl.Action = itemData;
        }

        protected override void OnDesignerContextChanged()
        {
            base.OnDesignerContextChanged();

            WriteExcelSettingsControl.SetCloudControl(DesignerContext);
        }

        private static AtlExcelFileInfo CoalesceExcelFileInfo(AtlExcelFileInfo fileInfo)
        {
            // Each missing part is replaced with an empty value, so a null file info still
            // produces a complete object whose members can be read safely later.
            return new AtlExcelFileInfo(new AtlExpression(string.Empty))
            {
                FilePath = fileInfo?.FilePath ?? new AtlExpression(string.Empty),
                IsAppend = fileInfo?.IsAppend ?? false,
                Worksheet = fileInfo?.Worksheet ?? new AtlExpression(string.Empty),
                StartAddress = fileInfo?.StartAddress ?? new AeConstant(string.Empty, DataType.String, false)
            };
        }

        private static DataflowItemDataDestinationExcel BuildItemDataDestinationExcelFromLayout(
            ExcelLayout excelLayout, AtlExcelFileInfo atlFileInfo, AtlWriteToExcel writeToExcelCommand)
        {
            var itemData = new DataflowItemDataDestinationExcel
            {
                Layout = excelLayout,
                Worksheet = RemoveQuotesForCommandString(atlFileInfo.Worksheet.Expression?.ToString()),
                Name = writeToExcelCommand.CommandName
            };

            return itemData;
        }

        /// <summary>
        /// Empty text and a bare pair of quotes both give an empty string. Any other text loses its
        /// first and last character, for example "Sales" in quotes becomes Sales, and null gives an
        /// empty string.
        /// </summary>
        private static string RemoveQuotesForCommandString(string expressionString)
        {
            switch (expressionString)
            {
                case "":
                case "\"\"":
                    return string.Empty;
            }

            return expressionString?.Substring(1, expressionString.Length - 2) ?? string.Empty;
        }

        private static ExcelLayout BuildExcelLayoutFromAtlExcelFileInfo(AtlExcelFileInfo atlFileInfo)
        {
            var excelLayout = new ExcelLayout
            {
                WriterOptions = new ExcelWriterOptions
                {
                    FilePath = (string)atlFileInfo.FilePath.ComputedValue,
                    StartAddress = atlFileInfo.StartAddress.GetLiteralStringWithoutQuotes(),
                    Append = atlFileInfo.IsAppend
                }
            };

            return excelLayout;
        }

        private static AtlExcelFileInfo ExtractFileInfoFromAtlCommand(AtlWriteToFile writeToExcelCommand)
        {
            // This is a direct cast. A file info of another type throws, while null is coalesced
            // to empty values.
            return CoalesceExcelFileInfo((AtlExcelFileInfo)writeToExcelCommand.FileInfo);
        }

        private static AtlExcelFileInfo ExtractFileInfoFromItemData(FlowItemDataBase flowItemDataBase)
        {
            if (flowItemDataBase is not DataflowItemDataDestinationExcel dataflowItemDataDestinationExcel)
            {
                return null;
            }

            // When the layout is not an ExcelLayout, the writer options are null and the append,
            // sheet and start-address values fall back to defaults.
            var excelWriterOptions = (dataflowItemDataDestinationExcel.Layout as ExcelLayout)?.WriterOptions;

            return BuildExcelFileInfoFromWriterOptions(dataflowItemDataDestinationExcel, excelWriterOptions);
        }

        private static AtlExcelFileInfo BuildExcelFileInfoFromWriterOptions(
            DataflowItemDataDestinationExcel dataflowItemDataDestinationExcel, ExcelWriterOptions excelWriterOptions)
        {
            // The path comes from the item data rather than the writer options. A path that does
            // not start with @ is converted, and the result is always an identifier expression.
            var filePath = dataflowItemDataDestinationExcel.FilePath ?? string.Empty;
            if (!filePath.StartsWith("@"))
            {
                filePath = filePath.TurnIntoVerbatimString();
            }
            var atlExcelFilePath = new AtlExpression(new AeIdentifier(
                filePath));

            var append = excelWriterOptions?.Append ?? false;
            var sheet = excelWriterOptions?.Sheet ?? string.Empty;
            var sheetConstant = string.IsNullOrEmpty(sheet) ? null : sheet;
            // A non-empty sheet is wrapped in double quotes, so Sales is stored as "Sales" in
            // quotes, which RemoveQuotesForCommandString strips again on load. An empty sheet
            // gives an empty constant.
            var atlExcelSheet = new AtlExpression(new AeConstant(
                     sheetConstant == null ? string.Empty : "\"" + sheetConstant + "\"", DataType.String, false));

            var startAddress = excelWriterOptions?.StartAddress ?? string.Empty;
            var startAddressAeConstant = new AeConstant(startAddress, startAddress, false);

            var atlExcelFileInfo = new AtlExcelFileInfo(atlExcelFilePath)
            {
                FilePath = atlExcelFilePath,
                IsAppend = append,
                Worksheet = atlExcelSheet,
                StartAddress = startAddressAeConstant
            };
            return atlExcelFileInfo;
        }

        private static AtlWriteToExcel BuildWriteToExcelCommandFromFileInfo(
            DataflowItemDataDestinationExcel dataflowItemDataDestinationExcel,
            AtlExcelFileInfo atlExcelFileInfo)
        {
            var writeToCommand = new AtlWriteToExcel
            {
                UsesVariables = false,
                IsEmbedded = dataflowItemDataDestinationExcel.Layout.IsEmbeddedMember(),
                FileInfo = atlExcelFileInfo
            };

            return writeToCommand;
        }

        public override bool isPanelValid()
        {
            // The panel counts as valid exactly when the editor's own panel validation succeeds.
            return WriteExcelSettingsControl.ValidatePanel();
        }
    }
}
