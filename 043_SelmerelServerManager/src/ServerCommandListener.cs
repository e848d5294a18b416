/*
 * Command that is always enabled and opens a new listener document window, created by the IDE
 * manager around a fresh ListenerDocument.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;


namespace Selmerel.ServerManager
{
	public class ServerCommandListener : ServerIdeCommands
	{
		public ServerCommandListener()
		{
			Name = "NewListener";
			Descriptor = Localizable.Commands.ServerCommandListener;
			MenuImage = ToolbarImage = IconManager.MissingIconImage;
		}

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		protected override void Perform()
		{
			// The cast throws InvalidCastException if the created document is not a
			// DocumentWindowListener.
			var newDoc = (DocumentWindowListener)IdeManager.Instance.CreateNewFileDocument("DocumentWindowListener", new ListenerDocument());
		}
	}
}
