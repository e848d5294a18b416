/*
 * Page setup command for the selected document: Perform calls the document's PageSetup and shows
 * any exception in an error box rather than letting it propagate.
 */
using System;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.IDE;

/// <summary>
///   Represents a standard page setup command.
/// </summary>
public class CommandPageSetup : EditorCommandPrintAndPreviewBase
{
    public CommandPageSetup()
    {
        Name = "PageSetup";
        Descriptor = Localizable.Commands.CommandPageSetup;
    }

    protected override void Perform()
    {
        try
        {
            Document.PageSetup();
        }
        catch (Exception exception)
        {
            InfoBoxWPF.ShowError(exception);
        }
    }
}
