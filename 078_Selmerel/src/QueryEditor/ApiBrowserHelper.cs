/*
 * Static helpers for importing REST API sets and turning their connection details into
 * project-level shared connections. RunImportApiWizard requires an open project and shows the
 * import wizard. It creates a shared connection when the imported set names none, saves the set
 * and queues its path for the browser to load. For a new connection it offers to open the shared
 * connection file. CreateSharedActionFromCapiFile performs only the connection step for an
 * existing set. The browser and project tree are looked up from the IDE on every access.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public static class ApiBrowserHelper
    {
        private static ProjectTree ProjectTree => ((ProjectControl)IDE.IdeManager.Instance.GetDockableWindowInnerControl("ProjectExplorer"))?.ProjectTree;
        private static ApiBrowsersControl ApiBrowsersControl => (ApiBrowsersControl)IDE.IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser");

        public static void RunImportApiWizard()
        {
            if (IDE.IdeManager.Instance.ProjectController?.CurrentProjectPath == null)
            {
                InfoBox.ShowValidation(Localizable.Messages.AProjectMustBeOpenToExecuteThisCommand.Text);
               return;
            }
            var actionName = string.Empty;
            FormApiImportWizard apiImportWizard = new FormApiImportWizard();
            apiImportWizard.StartPosition = FormStartPosition.CenterParent;
            apiImportWizard.ShowDialog();
            // A result other than OK, or a wizard without an ApiSet, returns before anything is
            // saved or queued.
            if (apiImportWizard.DialogResult != DialogResult.OK || apiImportWizard.ApiSet == null) return;
            // Only a set without a connection name gets a new shared connection, and the name the
            // controller returns becomes the set's connection.
            if (apiImportWizard == null || apiImportWizard.ApiSet?.ApiSharedConnection == null)
            {
                actionName = SaveApiConnectionAsProjectSharedAction(apiImportWizard.ApiSet);
                apiImportWizard.ApiSet.ApiSharedConnection = actionName;
            }
            JaldaLinContext.ProjectController.AddUpdateRestApi(apiImportWizard.ApiSet, false);
            // The browser picks the imported set up by this path.
            ApiBrowsersControl.ApiFilePathToLoad = apiImportWizard.ApiSet.Fullpath;

            // Passes the name produced by the connection step above.
            if (!apiImportWizard.IsExistingConnection)
            {
                RaiseNewConnection(actionName);
            }
        }

        public static void RaiseNewConnection(string sharedActionName)
        {
            var result = InfoBox.ShowYesNoWithCaption(string.Format(Localizable.Messages.SharedConnectionHasBeenCreate.Text, sharedActionName),
                Localizable.Controls.FormApiImportWizard_Title);
            if (result == DialogResult.Yes)
            {
                var connections = JaldaLinContext.ProjectController?.GetAllSharedApiConnections();
                foreach (var connection in connections)
                {
                    // Compares file names exactly and case-sensitively: "Orders_API" matches a
                    // file named "Orders_API." followed by FileTypes.RestAPI's text, and every
                    // match is opened.
                    if (Path.GetFileName(connection.Path).Equals(sharedActionName + "." + FileTypes.RestAPI.ToString()))
                    {
                        JaldaLinContext.ProjectController?.OpenFile(connection.Path);
                    }
                }
            }
        }


        private static string SaveApiConnectionAsProjectSharedAction(RestApiSet apiSet)
        {
            var apiConnectInfo = new RestApiConnectInfo();
            apiConnectInfo.BaseUrl = apiSet.BaseUrl;
            // Spaces become underscores, so a title "Orders API" gives the connection name
            // "Orders_API".
            apiConnectInfo.Name = apiSet.Title.Replace(@" ", @"_");
            apiConnectInfo.Timeout = apiSet.Timeout;
            apiConnectInfo.IsCustomApiSet = apiSet.IsCustomApiSet;
            apiConnectInfo.Parameters = apiSet.Headers;
            apiConnectInfo.AuthenticationInfo = apiSet.AuthInfo;
            apiConnectInfo.RestApiSecurities = apiSet.SecuritySchemes;
            // The name that comes back is what callers store on the set, not necessarily the Name
            // set above.
            return JaldaLinContext.ProjectController.AddUpdateRestApiSharedConnection(apiConnectInfo);
        }

        public static void CreateSharedActionFromCapiFile(RestApiSet apiSet)
        {
            var actionName = SaveApiConnectionAsProjectSharedAction(apiSet);
            apiSet.ApiSharedConnection = actionName;
            // Only queues the set's path for the browser; the set itself is not saved here.
            ApiBrowsersControl.ApiFilePathToLoad = apiSet.Fullpath;
        }

    }
}
