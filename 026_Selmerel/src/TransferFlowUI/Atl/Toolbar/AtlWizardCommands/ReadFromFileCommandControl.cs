/*
 * Toolbar control that builds a read-from-file command whose file info is Excel file info on the
 * default file path constant. A new command is made on every read of Command.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class ReadFromFileCommandControl : AtlCommandControlBase
{
    public ReadFromFileCommandControl()
    {
        Descriptor = Localizable.Commands.AtlToolbarReadFileSource;
            var img = GetImage(Localizable.Images.FileSource36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command => BuildReadFromFile();

    private static AtlReadFromFile BuildReadFromFile()
    {
        var defaultFilePath = GetDefaultFilePathConstant();

        var fileInfo =
            new AtlExcelFileInfo(new AtlExpression(defaultFilePath));

        var cmd = new AtlReadFromFile(fileInfo);

        return cmd;
    }
}
