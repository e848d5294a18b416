/*
 * Shows the project explorer through the controller. There is no Enabled override, so availability
 * follows the base class.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using Binding = System.Windows.Data.Binding;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Orientation = System.Windows.Controls.Orientation;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandShowExplorer : ProjectCommandBase
    {
        #region Constructor

        public ProjectCommandShowExplorer()
        {
            Descriptor = Localizable.Commands.ProjectCommandShowExplorer;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Project16);
        }

        #endregion

        #region Internal Methods

        protected override void Perform()
        {
            Controller.ShowExplorer();
        }

        #endregion


    }
}
