/*
 * Toolbar and popup command that asks the bound path-mapping control to add a new mapping; any
 * exception from that call is shown in an error box instead of propagating.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Shows a popup to create a mapping for remote file access.
    /// </summary>
    internal class ServerPathMappingControlCommandAddNewMapping : ServerPathMappingControlCommandBase
    {
        public ServerPathMappingControlCommandAddNewMapping()
        {
            Descriptor = Localizable.Commands.AddNewPathMapping;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Task16, ImageMode.Normal);
        }

        public override bool Enabled
        {
            get
            {
                // Same availability as the base: enabled whenever a mapping control is bound.
                return base.Enabled;
            }
        }

        protected override void Perform()
        {
            try
            {
                PathMappingControl.AddNewMapping();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
