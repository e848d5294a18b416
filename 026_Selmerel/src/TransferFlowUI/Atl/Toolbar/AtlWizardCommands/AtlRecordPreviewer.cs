/*
 * Base class for checkable preview toggles. SetButtonCheckedProperty finds the grid toolbar's
 * split button whose command FullName equals the localized execute-query string, then unchecks
 * that dropdown's entry whose command has this previewer's FullName. Subclasses supply
 * Notification, which the notification manager calls on the previewers other than the one that
 * ran, and a checked flag.
 */
using System.Linq;
using Selmerel.Dataprep;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public abstract class AtlRecordPreviewer : AtlToolbarPreviewCommandBase
{
    private Selmerel.UserInterface.Interfaces.BarControls.ISelmerelToolBar AtlGridToolbar => CurrentDocumentWindow?.AtlResultGridControl.atlGridToolbar;

    /// <summary>
    /// Toggles behaviour of one command to get unchecked with respect to the others.
    /// </summary>
    protected void SetButtonCheckedProperty()
    {
        var name = FullName;
        var buttons = AtlGridToolbar
            ?.CommandLinks.OfType<Selmerel.UserInterface.Interfaces.CommandLinks.ISelmerelBarSplitButtonLink>();
        var executeButton = buttons?.FirstOrDefault(item =>
            item.Command.FullName.Equals(Selmerel.Localization.Localizable.Strings.ExecuteQueryDropDown));

        // When there is no document window, no toolbar, or no matching execute split button,
        // nothing is unchecked.
        if (executeButton == null)
        {
            return;
        }

        SetCommand(name);
        return;

        void SetCommand(string name)
        {
            foreach (Selmerel.UserInterface.Interfaces.CommandLinks.ISelmerelBarCommandLink link in
                     executeButton.CommandLinks)
            {
                // The cast is direct, so any dropdown link that is not a button link throws an
                // InvalidCastException here.
                var command = (Selmerel.UserInterface.Interfaces.CommandLinks.ISelmerelBarButtonLink)link;
                if (command.Command.FullName.Equals(name))
                {
                    command.Command.Checked =
                        false;
                }
            }
        }
    }

    public abstract void Notification();

    protected abstract bool IsRecordPreviewerChecked { get; set; }
}
