/*
 * Chooses extra toolbar commands for the browser based on the node last clicked in the tree.
 */
using Selmerel.DataContracts;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Helps in managing the logic for the toolbar for the View (Deployment Browser). 
    /// </summary>
    public class ServerBrowserToolbarManager
    {
        private ServerBrowserControl _View;

        public ServerBrowserToolbarManager(ServerBrowserControl control)
        {
            _View = control;
        }

        #region Public Methods


        public void GetSelectedDepConfigType(ServerBrowserToolbarBuilder builder, SelmerelToolbar selmerelToolbar1)
        {
            // Uses the clicked node, not the selected one. Rest API, data model and schedule
            // display objects each map to one config type, and any other display type adds
            // nothing. When the clicked node is not a config node, view commands are added only in
            // ViewMode.
            var selectedNode = _View.ClickedNode as TreeNodeDepConfig;

            if ( selectedNode != null )
            {
                switch ( selectedNode.DepDisp )
                {
                    case DeploymentConfigRestApiDisplayObject: 
                        builder.BuildDepSpecificCommands( _View, DeploymentConfigType.RestAPI, selmerelToolbar1 ); 
                        break;
                    case DeploymentConfigDataModelDisplayObject: 
                        builder.BuildDepSpecificCommands( _View, DeploymentConfigType.DataModels, selmerelToolbar1 ); 
                        break;
                    case DeploymentConfigSchedulesDisplayObject: 
                        builder.BuildDepSpecificCommands(_View, DeploymentConfigType.Schedule, selmerelToolbar1 ); 
                        break;
                    default: return;
                }
            }else if ( _View.ViewMode )
            {
                builder.BuildViewCommands( _View, selmerelToolbar1 );
            }
        }

        #endregion

    }
}
