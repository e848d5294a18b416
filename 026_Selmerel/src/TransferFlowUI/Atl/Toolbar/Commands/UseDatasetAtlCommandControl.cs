/*
 * Toolbar command whose ATL command comes unchanged from a new AtlUseDatasetSnippet on every read
 * of Command.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

public class UseDatasetAtlCommandControl : AtlCommandControlBase
{
    public UseDatasetAtlCommandControl()
    {
        Descriptor = Localizable.Commands.UseDatasetAtlCommandControl;
        var atlUseDatasetCommandImage = GetImage(Localizable.Images.UseDataset36x36);
        ToolbarImage = atlUseDatasetCommandImage;
        MenuImage = atlUseDatasetCommandImage;
    }

    protected override AtlCommand Command => new AtlUseDatasetSnippet().SnippetCommand;
}
