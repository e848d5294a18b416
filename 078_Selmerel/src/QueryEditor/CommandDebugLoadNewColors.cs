/*
 * Development command, always enabled and also available from popups, that reloads the diagram
 * skin colors through FlowColors.Instance.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

class CommandDebugLoadNewColors : DevCommandBase
{
    public CommandDebugLoadNewColors()

    {
        Category = "Development";
        Name       = nameof(CommandDebugLoadNewColors);
        Descriptor = new LocalizableCommand
        {
            MenuItemText = Localizable.Strings.LoadFlowColors,
        };

        ImageSource image = IconManager.MissingIconImage;
        MenuImage = image;

        ToolbarImage = image;
    }

    public override bool Enabled
    {
        get { return true; }
    }

    public override bool PopupEnabled
    {
        get { return true; }
    }

    protected override void Perform()
    {
        // There is no try block here, so an exception from loading reaches whatever runs the
        // command.
        FlowColors.Instance.LoadDiagramSkin();
    }
}
