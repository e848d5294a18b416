/*
 * Print command for the selected document, bound to Ctrl+P. Perform calls the document's Print and
 * shows any exception in an error box instead of rethrowing it.
 */
using System;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
///   Represents a standard print command.
/// </summary>
public class CommandPrint : EditorCommandPrintAndPreviewBase
{
    public CommandPrint()
    {
        Name = "Print";
        // One image is used for both the menu item and the toolbar button.
        MenuImage = ToolbarImage = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.Print16);
        Descriptor = Localizable.Commands.CommandPrint;
        ShortcutKeys.Add(AKeys.Control | AKeys.P);
    }

    protected override void Perform()
    {
        try
        {
            Document.Print(true);
        }
        catch (Exception exception)
        {
            InfoBoxWPF.ShowError(exception);
        }
    }
}
