/*
 * Root tree node with the server-connections text, always showing the server-group image.
 */
using Selmerel.Transfer.Server;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	public class TopNode : BaseNode
	{
		public TopNode() : base(Strings.ServerConnections)
		{
			AssignImages();
		}

		protected override void AssignImagesImp()
		{
			ImageKey = SelectedImageKey = Strings.ServerGroup;
		}
	}
}
