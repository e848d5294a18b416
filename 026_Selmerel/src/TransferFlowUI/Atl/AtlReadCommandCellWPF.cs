/*
 * Defines the command cell for the read command, whose label and image come from localized
 * resources and which is marked as not embedded. It fills in a read command's destination dataset
 * from its source path and then wraps the command in a snippet.
 */
using System.Windows.Controls;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Atl;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.AtlEditor;
using Selmerel.WindowsControls.Sql_Editor;
using Selmerel.Parser;

namespace Selmerel.TransferFlowUI.Atl;

public class AtlReadCommandCellWPF : AtlCommandCellWPF
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public AtlReadCommandCellWPF()
    {
        InitializeComponent();
    }

    protected override void InitializeCellProperties()
    {
        CommandName = Commands.AtlRead.MenuItemText;
        CommandImage = Images.DataPrepGridRead;
        IsEmbedded = false;
    }

    protected override void InitializeCommand(AtlRead readCommand, DataPrepUICommandInfo commandInfo)
    {
        var sourcePath = GetReadSourcePath(readCommand);
        var destinationDataset = GetDestinationDataset(sourcePath, commandInfo);

        // Keeps the read command's own destination when the derived dataset has an empty token.
        readCommand.DestinationDataset = string.IsNullOrEmpty(destinationDataset.Token)
            ? readCommand.DestinationDataset
            : destinationDataset;

        var snippetBase = new AtlReadSnippetBase { SnippetCommand = readCommand };
        // Command takes the snippet's command, which is the readCommand assigned just above.
        Command = snippetBase.SnippetCommand;
    }
}
