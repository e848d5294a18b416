/*
 * Tile control that shows a command's menu image and menu text. The Button init accessor fills the
 * icon and label from the command and then stores it. A null value leaves the tile empty and
 * Button null.
 */
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.Toolbar;

public partial class DataPrepStyledItemTileWPF : Selmerel.BaseControls.BaseUserControlWPF
{
    private readonly AtlCommandControlBase? _Button;

    public DataPrepStyledItemTileWPF()
    {
        InitializeComponent();
    }

    public AtlCommandControlBase? Button
    {
        get => _Button;
        init
        {
            if (value == null)
                return;

            // MenuImage is cast to ImageSource, so a non-null image of any other type makes the
            // cast throw.
            ItemIconPictureBox.Source = (System.Windows.Media.ImageSource)value.MenuImage;
            ItemNameLabel.Text = value.Descriptor.MenuItemText;
            _Button = value;
        }
    }
}
