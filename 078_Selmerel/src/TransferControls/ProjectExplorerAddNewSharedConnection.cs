/*
 * Project explorer command that asks the project controller to add a shared connection, setting
 * only the AddConnection option. Two private helpers sit beside it. One builds a SharedAction that
 * may hold a single shared-connection flow item. The other saves a flow document to a temporary
 * file, adds that file to a project folder and returns the file's project location.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectExplorerAddNewSharedConnection : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddNewSharedConnection()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddNewSharedConnection;
            var image = IconManager.GetImage(Localizable.Images.Item16, ImageMode.Dynamic);

            this.ToolbarImage = image;
            this.MenuImage = image;
        }

        protected override void Perform()
        {
            JaldaLinContext.Client.ProjectController.AddSharedAction(new SharedConnectionOptions
            {
                AddConnection = true
            });
        }
        
        /// <summary>
        /// Returns an empty SharedAction unless addConnection is true. In that case it adds one
        /// flow item of type SharedConnection named actionName, carrying the given connection, or a
        /// new empty DatabaseInfo when connection is null.
        /// </summary>
        private SharedAction CreateSharedAction(string actionName, bool addConnection = false, DatabaseInfo connection = null)
        {
            connection ??= new DatabaseInfo();
            
            var action = new SharedAction();

            if (addConnection)
            {
                var flowDocAction = new FlowDocumentItemAction("SharedConnection",actionName);
                ((DataflowItemDataSharedConnection)flowDocAction.ItemData).DbInfo = connection;
                flowDocAction.NodeBounds = new NodeBoundsInfo(new NodeBounds(0, 10, 0, 0));

                action.AddAction(flowDocAction);
            }
            
            return action;
        }
        
        /// <summary>
        /// Saves to a temp path under fileName, adds that file to folder and then deletes the temp
        /// copy. It returns the project location of folder plus fileName, so the caller gets the
        /// added file rather than the deleted temp one.
        /// </summary>
        private string AddToProject(string folder, string fileName, FlowDocument document)
        {

            var path = FilePath.Combine(TempFileManager.GetTempPath(), fileName);
            document.Save(path, null);
            JaldaLinContext.Client.ProjectController.AddFile(path, folder, true, "", true, true);
            FilePath.DeleteFile(path);
            return JaldaLinContext.Client.ProjectController.GetFileLocation(FilePath.Combine(folder, fileName));
        }

    }
}
