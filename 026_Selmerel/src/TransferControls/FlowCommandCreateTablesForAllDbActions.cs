/*
 * A command that asks for a database connection, creates the tables needed by the selected
 * dataflow's database actions, and shows any errors it returns.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.TransferControls
{

    class FlowCommandCreateTablesForAllDbActions : DataflowCommandBase
    {
        public FlowCommandCreateTablesForAllDbActions()
        {
            Descriptor = Localizable.Commands.FlowCommandCreateTablesForAllDbActions;
            var image = IconManager.GetImage(Localizable.Images.PickTablePage);
            ImageSource menuImage = image;
            ToolbarImage = menuImage;
            MenuImage = image;
        }

        protected override void Perform()
        {
            if (IdeManager.Instance.SelectedDocument is not DocumentWindowDataflowBaseWpf documentWindowDataflow)
            {
                return;
            }

            // The connection is shared only when a project is open and the selected file does not
            // yet exist in it.
            var dbInfo = this.GetDbInfo(
                defaultTag: "CreateTables",
                sharingConnection: JaldaLinContext.Client.ProjectController?.CurrentProjectPath != null && !JaldaLinContext.Client.ProjectController.FileExists(IdeManager.Instance.SelectedDocument?.FileName));

            // Null means the connection dialog was not accepted.
            if (dbInfo == null)
            {
                return;
            }

            var errors = documentWindowDataflow.DataflowDocument.CreateTables(dbInfo);

            // Errors are joined one per line into a single message; when there are none, nothing
            // is shown.
            if (errors.Length > 0)
            {
                InfoBoxWPF.ShowMessage(errors.ToDelimitedString("\n"));
            }
        }
    }
}
