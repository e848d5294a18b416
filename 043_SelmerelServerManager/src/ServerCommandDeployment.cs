/*
 * Abstract command that opens the deployment document window for the selected cluster
 * asynchronously. Failures go to HandleServerException, and the constructor sets the name, text,
 * toolbar and menu icons.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
	public abstract class ServerCommandDeployment : ServerExplorerCommandClusterCommandBase
	{
		protected ServerCommandDeployment()
		{
			Name = "Deployment";
            Descriptor = Localizable.Commands.ServerCommandDeployment;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Deployment);
			IsAsync = true;
		}

		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			try
			{
				await OpenClusterDocument(typeof(DocumentWindowDeploymentWPF));
			}
			catch (Exception ex)
			{
				HandleServerException(ex);
			}
		}
	}
}
