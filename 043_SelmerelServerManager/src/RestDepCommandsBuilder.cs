/*
 * Adds three deployment browser commands to the given toolbar, each bound to the control, and then
 * assigns the IDE bar manager to the toolbar. Only the first two links pass true as the extra
 * AddLink argument.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.WindowsControls;
using static Selmerel.ServerManager.ServerBrowserTreeWPF;
using static Selmerel.ServerManager.ServerBrowserControlWPF;
using System.Windows;

namespace Selmerel.ServerManager
{
	public class RestDepCommandsBuilder : ToolBarBuilderBase
	{
		public void Build(ISelmerelToolBar toolBar, ServerBrowserControlWPF control)
		{
			var barManager = IdeManager.BarManager;

			AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandActiveThroughToolbar(control), true);
			AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandSaveAllDescription(control), true);
			AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandViewSwaggerUIForAllDeployments(control));

			toolBar.BarManager = barManager;
		}
	}
}
