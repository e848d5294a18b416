using Selmerel.BaseControls;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.ServerManager.ServerBrowserControlWPF;

namespace Selmerel.ServerManager
{
	public class TreeNodeSharedConnection : TreeViewNode , IProvidesPopupMenu
	{
		public readonly SharedConnectionDisplayObject SharedConnection;
      
		/// <summary>
		/// Tree node for a shared connection, labelled with its name and given an image chosen by
		/// connection type. Its popup menu comes from the deployment popup builder, which adds no
		/// commands for these nodes.
		/// </summary>
		public TreeNodeSharedConnection(SharedConnectionDisplayObject connection, bool isDepEnable = true) : base(connection.SharedConnectionName)
		{
			SharedConnection = connection;
			
			ImageKey = GetImageKey(connection.ServerSharedConnectionType);
		}

		public PopupMenuBase GetPopupMenu(ServerBrowserControlWPF deploymentBrowser)
		{
			var deploymentBrowserTreePopupMenuBuilder = new DeploymentBrowserTreePopupMenuBuilder();
			var menu = deploymentBrowserTreePopupMenuBuilder.BuildSharedConnectionMenu(deploymentBrowser);
			return menu ?? null;
		}
		/// <summary>
		/// RestApi, Database and CloudFile each map to their own image key; any other type gets
		/// "MissingIcon".
		/// </summary>
		private static string GetImageKey(ServerSharedConnectionType connectionType)
		{
			string imageKey;

			switch (connectionType)
			{
				case ServerSharedConnectionType.RestApi:
					imageKey = "SharedConnectionRest";
					break;
				case ServerSharedConnectionType.Database:
					imageKey = "SharedConnectionDatabase";
					break;
            case ServerSharedConnectionType.CloudFile:
					imageKey = "SharedConnectionCloud";
					break;
				default:
					imageKey = "MissingIcon";
					break;
			}

			return imageKey;
		}

	}
}
