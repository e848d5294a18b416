/*
 * Toolbar control that builds an AtlRemoveCharacters command over the selected columns, with
 * RemoveSpecifiedCharacters turned on.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls.RemoveAtlCommands;

public class AtlCommandControlRemoveCharactersControl : AtlCommandControlBase
{
    public AtlCommandControlRemoveCharactersControl()
    {
            Descriptor = Localizable.Commands.AtlRemoveCharacters;
            
            var img = GetImage(Localizable.Images.DataPrepRemoveCharacter);
            ToolbarImage = img;
            MenuImage = img;
    }

    /// <summary>
    /// Overridden to false, so this control reports no preview support, unlike the cleanse controls
    /// that return true.
    /// </summary>
    protected override bool SupportsPreview => false;

    protected override AtlCommand Command
        => new AtlRemoveCharacters { RemoveSpecifiedCharacters = true, Columns = AtlSelectedColumns };
}
