/*
 * Opens the lineage browser for the selected project item. The item's project path is turned into
 * a qualified path by LineageImpactGenerator and passed to
 * LineageImpactBrowserControlWPF.ShowLineage. Any exception is shown in an error box.
 */
using System;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandShowLineage : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerCommandShowLineage()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandShowLineage;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Lineage16);
        }

        /// <summary>
        /// Always false, whatever item is selected.
        /// </summary>
        public override bool PopupEnabled => false;

        protected override void Perform()
        {
            try
            {
                // The generator is built with null and used only for GetQualifiedPath.
                var subPath = new LineageImpactGenerator(null).GetQualifiedPath(Selmerel.Versioning.Project.Current.GetPath(CurrentItem));
                LineageImpactBrowserControlWPF.ShowLineage(subPath);
                
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
