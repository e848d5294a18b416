/*
 * Toolbar control that builds a fresh write-to-Excel command on each read of Command. The
 * command's file info holds only the default file path constant, wrapped as an expression.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class CommandWriteAtlCommandExcelControl : AtlCommandControlBase
{
    public CommandWriteAtlCommandExcelControl()
    {
        Descriptor = Localizable.Commands.AtlWriteToExcel;
            var img = GetImage(Localizable.Images.Excel36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command => BuildWriteCommand();

    /// <summary>
    /// Static, because the command uses no instance state.
    /// </summary>
    private static AtlWriteCommand BuildWriteCommand()
    {
        var fileInfo = new AtlExcelFileInfo(new AtlExpression(GetDefaultFilePathConstant()));

        var cmd = new AtlWriteToExcel { FileInfo = fileInfo };

        return cmd;
    }
}
