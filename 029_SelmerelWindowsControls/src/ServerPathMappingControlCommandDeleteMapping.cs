/*
 * Command that deletes the control's current mapping after the user confirms in a yes/no box; any
 * answer other than Yes leaves the mappings untouched, and errors are shown rather than thrown.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Deletes the selected mapping for remote file access after confirmation.
    /// </summary>
    internal class ServerPathMappingControlCommandDeleteMapping : ServerPathMappingControlCommandBase
    {
        public ServerPathMappingControlCommandDeleteMapping()
        {
            Descriptor = Localizable.Commands.DeletePathMapping;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Remove);
        }

        public override bool Enabled
        {
            get
            {
                // Enabled only with a bound control that has a current mapping, so the command
                // cannot run with nothing selected.
                return base.Enabled && (PathMappingControl?.CurrentMapping != null);
            }
        }

        protected override void Perform()
        {
            try
            {
                if (InfoBoxWPF.ShowYesNo(Localizable.Messages.AreyousureyouwanttodeleteMapping.Text) == System.Windows.MessageBoxResult.Yes)
                {
                    PathMappingControl.DeleteMapping();
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
