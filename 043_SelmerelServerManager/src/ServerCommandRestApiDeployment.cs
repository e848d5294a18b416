/*
 * A Server Explorer command that opens the REST API deployment document for the selected cluster.
 * The constructor sets its name, localized descriptor and one shared icon, and marks the command
 * as asynchronous. Enabled and PopupEnabled both return true unconditionally, so the command is
 * offered regardless of state. PerformAsync hands the window type to the base class's cluster
 * document opener.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Threading.Tasks;
using System.Windows;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Opens REST API deployment in the Server Explorer
    /// </summary>
    public class ServerCommandRestApiDeployment : ServerExplorerCommandClusterCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ServerCommandRestApiDeployment()
        {
            Name = "Rest Api Deployment";
            Descriptor = Localizable.Commands.ServerCommandRestApiDeployment;
            // The chained assignment gives the menu and toolbar the same image instance.
            MenuImage = ToolbarImage = IconManager.GetImage("Deployment");
            IsAsync = true;
        }

        /// <summary>
        /// Enabled
        /// </summary>
        public override bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// PopupEnabled
        /// </summary>
        public override bool PopupEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// PerformAsync
        /// </summary>
        protected override async Task PerformAsync()
        {
            // The window type is passed rather than an instance.
            await OpenClusterDocument(typeof(DocumentWindowRestApiDeployment));
        }
    }
}
