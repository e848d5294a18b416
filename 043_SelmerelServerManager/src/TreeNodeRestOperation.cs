/*
 * Tree node for one REST endpoint, showing its description as a tooltip and its parameters in Tag.
 * Its text color depends on view mode and whether the endpoint is active. It reports the
 * RestEndpoint node type, and GetFullUrl delegates to the endpoint.
 */
using System.Linq;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using static Selmerel.Transfer.Server.EndpointExtensionMethods;

namespace Selmerel.ServerManager
{
	public class TreeNodeRestOperation : RestOperationNodeServerExplorerBase
	{
		public readonly Endpoint Endpoint;

		public TreeNodeRestOperation(Endpoint endpoint, bool viewMode) : base(endpoint.Resource, endpoint)
		{
			Endpoint = endpoint;
			ToolTip = endpoint.Description;
			SetForeColor(endpoint.IsActive, viewMode);
			Tag = endpoint.Parameters?.ToList();
		}

		private void SetForeColor(bool isActive, bool viewMode)
		{
			// In view mode, an inactive endpoint gets the light gray brush and an active one gets
			// the tile foreground. Outside view mode, both get the tile foreground.
			Foreground = viewMode ? NodeForeColor(isActive, true) : NodeForeColor(isActive);
		}

		private Brush NodeForeColor(bool isDepEnable, bool isBlack = false)
		{
			// Both brushes are looked up as application resources on every call.
			var defaultFore = Application.Current.Resources["TileForeground"] as Brush;
			var disabledFore = Application.Current.Resources["LightGrayColor"] as Brush;

			if (!isBlack) return defaultFore;
			return (isDepEnable) ? defaultFore : disabledFore;
		}

		protected override ApiDeploymentNodeType GetNodeType()
		{
			return ApiDeploymentNodeType.RestEndpoint;
		}

		public override string GetFullUrl()
		{
			return Endpoint.GetFullUrl("");
		}
	}
}
