/*
 * A grid context command with a localized name and the remove icon for both menu and toolbar. Its
 * Perform body is empty.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using System.Windows.Controls;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    public class SelmerelUltraGridViewCommandDelete : SelmerelUltraGridViewCommandsBase
    {
        public SelmerelUltraGridViewCommandDelete()
        {
            Descriptor = Localizable.Commands.SelmerelUltraGridViewCommandDelete;
            var deleteImage = IconManager.GetImage(Localizable.Images.Remove);
            MenuImage = deleteImage;
            ToolbarImage = deleteImage;
        }

        /// <summary>
        /// Enabled in the popup when the grid has at least one item.
        /// </summary>
        public override bool PopupEnabled => Grid.Items.Count > 0;

        protected override void Perform()
        {
        }
    }
}
