/*
 * Defines the command cell for the union command, with a localized label and image.
 */
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Atl;
using Selmerel.Parser;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.Atl;

internal class AtlUnionCommandCellWPF : AtlCommandCellWPF
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public AtlUnionCommandCellWPF()
    {
        InitializeComponent();
    }

    protected override void InitializeCellProperties()
    {
        CommandName = Commands.AtlUnion.MenuItemText;
        CommandImage = Images.DataPrepGridUnion;
    }

    protected override void InitializeCommand(AtlRead readCommand, DataPrepUICommandInfo commandInfo)
    {
        // Wraps the incoming read command in a new union and names its destination from the read's
        // source path with the Union argument. Unlike the read cell, the derived dataset is used
        // even when its token is empty.
        var union = new AtlUnion(readCommand);
        var sourcePath = GetReadSourcePath(readCommand);

        union.DestinationDataset = GetDestinationDataset(sourcePath, commandInfo, "Union");
        Command = union;
    }
}
