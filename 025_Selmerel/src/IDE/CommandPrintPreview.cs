/*
 * Print preview command: Perform opens the selected document's preview and reports any exception
 * in an error box; the base disables it when nothing printable is selected.
 */
using System;
using Selmerel.WindowsControls;
using Selmerel.Localization;


namespace Selmerel.IDE;

/// <summary>
///   Represents a standard print preview command.
/// </summary>
public class CommandPrintPreview : EditorCommandPrintAndPreviewBase
{
    public CommandPrintPreview()
    {
        Name = "PrintPreview";
        Descriptor = Localizable.Commands.CommandPrintPreview;
    }

    protected override void Perform()
    {
        try
        {
            Document.PrintPreview();
        }
        catch (Exception exception)
        {
            InfoBoxWPF.ShowError(exception);
        }
    }
}
