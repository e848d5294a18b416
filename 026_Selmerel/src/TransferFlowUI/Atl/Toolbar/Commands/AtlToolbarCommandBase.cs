/*
 * Common base for ATL toolbar commands. It sets the category, name and tooltip, and exposes the
 * selected document when that document is a Dataprep window.
 */
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

public abstract class AtlToolbarCommandBase : CommandBaseWPF
{
    protected AtlToolbarCommandBase()
    {
        Category = "AtlToolbar";
        Name = "AtlCommand";
        TooltipText = Localizable.Strings.AtlCommand;
    }

    /// <summary>
    /// Null when no document is selected or the selected one is of another type.
    /// </summary>
    protected DocumentWindowDataprepWPF? CurrentDocumentWindow => IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

    /// <summary>
    /// The popup is allowed only while the command is also enabled.
    /// </summary>
    public override bool PopupEnabled => Enabled && base.PopupEnabled;
}
