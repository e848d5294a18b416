/*
 * Runs the project verifier on just the selected folder, passing the paths of every item under it,
 * and shows a CPException in an error box.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Selmerel.Core;
using Selmerel.DataContracts;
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
    internal class ProjectCommandVerifyFolder : ProjectExplorerCommandVerify
    {
        #region Overrides

        /// <summary>
        /// The popup availability follows Enabled, which comes from isFileOrFolderMdl.
        /// </summary>
        public override bool Enabled => isFileOrFolderMdl();
        public override bool PopupEnabled => Enabled;

        #endregion

        #region Protected Methods

        protected override void Perform()
        {
            try
            {
                // The folder's name labels the run, and the Value of each entry returned by
                // GetPathItems for the folder forms the item list that is verified.
                Verifier.RunVerify(Controller.Project, SelectedFolder.Name, Controller.ProjectFilePath, true, false, null, Controller.Project.GetPathItems(SelectedFolder).Select(i => i.Value).ToArray());
            }
            catch (CPException ex)
            {
                // Only CPException is caught here; any other exception propagates to the caller.
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
        #endregion
    }
}
