/*
 * Defines the UI regression popup entry, with its descriptor and a run icon resized through
 * ResizeToStandardPopupIcon. Perform is empty, so choosing this command itself starts no work.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.QueryEditor;
using Selmerel.Versioning;
using System.Windows;
using Selmerel.UIRegression.UITEST;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandUIRegressionPopup : ProjectExplorerRegressionCommandBase
    {
        public ProjectExplorerCommandUIRegressionPopup()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandUIRegression;
            MenuImage = ResizeToStandardPopupIcon(IconManager.GetImage(Localizable.Images.Run16));
            ToolbarImage = MenuImage;
        }

        protected override void Perform() { }
    }
}
