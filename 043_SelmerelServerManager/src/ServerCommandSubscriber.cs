/*
 * Defines a command named NewSubscriber with a localized label and the missing-icon image. It is
 * always enabled.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
	public class ServerCommandSubscriber : ServerIdeCommands
	{
		public ServerCommandSubscriber()
		{
			Name = "NewSubscriber";
			Descriptor = Localizable.Commands.ServerCommandSubscriber;
			var image = IconManager.MissingIconImage;
			ToolbarImage = image;
			MenuImage = image;
		}
		public override bool Enabled => true;

		protected override void Perform()
		{
		}
	}
}
