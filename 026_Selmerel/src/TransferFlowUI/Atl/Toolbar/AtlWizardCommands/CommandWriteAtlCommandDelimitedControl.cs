/*
 * Toolbar control that builds a write-to-delimited command aimed at the default file path, with
 * IsAppend off. Its file delimiters are built from the localized CRLF and comma strings, each as a
 * String constant, and a new command is made on every read.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class CommandWriteAtlCommandDelimitedControl : AtlCommandControlBase
{
    public CommandWriteAtlCommandDelimitedControl()
    {
        Descriptor = Localizable.Commands.AtlWriteToDelimited;
            var img = GetImage(Localizable.Images.Delimited36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command
    {
        get
        {
            // The same expression object goes to the file-info constructor and is then assigned to
            // FilePath again.
            var filePath = new AtlExpression(new AeConstant(GetDefaultFilePathConstant(), DataType.String));

            var cmd = new AtlWriteToDelimited
            {
                FileInfo = new AtlDelimitedFileInfo(filePath)
                {
                    FilePath = filePath,
                    IsAppend = false,
                    FileDelimiters = new FileDelimiters(new AeConstant(
                        Localizable.Delimiters.Crlf,
                        DataType.String),
                        new AeConstant(
                            Localizable.Delimiters.CommaDelimiter,
                            DataType.String))
                }
            };

            return cmd;
        }
    }
}
