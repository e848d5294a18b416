/*
 * Development command that opens the encode/decode URL dialog modally and shows any failure in an
 * error box.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

internal class CommandDebugEncodeDecodeUrl : DevCommandBase
{
    public CommandDebugEncodeDecodeUrl()
    {
        Category = "Development";
        Name = "CommandDebugEncodeDecodeUrl";
        Descriptor = new LocalizableCommand { MenuItemText = Strings.EncodeDecodeURL };

        var iconImage = IconManager.MissingIconImage;
        MenuImage = iconImage;
        ToolbarImage = iconImage;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        try
        {
            // The dialog result is compared and then discarded; only exceptions raised while
            // showing the dialog reach the catch below.
            _ = new EncodeDecodeWPF().ShowDialog() == true;
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
