using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

/// <summary>
/// Inserts a record-level log step at the default path.
/// </summary>
public class CommandWriteAtlCommandRecordLevelLogControl : AtlCommandControlBase
{
    public CommandWriteAtlCommandRecordLevelLogControl()
    {
        Descriptor = Localizable.Commands.AtlWriteToLog;
            var img = GetImage(Localizable.Images.RecordLog36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command => BuildWriteCommand();

    private static AtlWriteCommand BuildWriteCommand()
    {
        var filePath = new AtlExpression(GetDefaultFilePathConstant());

        // Writes into the existing file rather than a new one, logging errors (the type a script
        // without TYPE reads) until the user picks what gets logged.
        var fileInfo = new AtlRecordLevelLogFileInfo(filePath)
        {
            FilePath = filePath,
            GenerateNewFile = false,
            RecordLogType = LogType.Error
        };

        var cmd = new AtlWriteToRecordLevelLog { FileInfo = fileInfo };

        return cmd;
    }
}
