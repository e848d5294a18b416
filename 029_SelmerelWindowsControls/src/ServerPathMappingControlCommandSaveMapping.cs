/*
 * Command that asks the bound control to save its current mapping; it is enabled only while a
 * control is bound and a current mapping exists, and failures appear in an error box.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Saves the current mapping for remote file access.
    /// </summary>
    internal class ServerPathMappingControlCommandSaveMapping : ServerPathMappingControlCommandBase
    {
        public ServerPathMappingControlCommandSaveMapping()
        {
            Descriptor = Localizable.Commands.SavePathMapping;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Save16_Image);
        }

        public override bool Enabled
        {
            get
            {
                // Requires a selected current mapping, the same rule as delete.
                return base.Enabled && (PathMappingControl?.CurrentMapping != null);
            }
        }

        protected override void Perform()
        {
            try
            {
                PathMappingControl.SaveMapping();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
