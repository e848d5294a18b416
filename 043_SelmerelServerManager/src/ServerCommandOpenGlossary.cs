/*
 * Defines a command with a fixed name, a localized label and one glossary icon used for both
 * toolbar and menu. Its popup entry is enabled only in the Studio product.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
	public class ServerCommandOpenGlossary : ServerCommandBase
	{
		public ServerCommandOpenGlossary()
		{
			Name = "ServerCommandOpenGlossary";
			Descriptor = Localizable.Commands.GlossaryCommandOpen;
			ImageSource image = IconManager.GetImage(Localizable.Images.Glossary);
			ToolbarImage = image;
			MenuImage = image;
		}

		public override bool PopupEnabled => JaldaLinContext.ProductType is ProductType.Studio;

		protected override void Perform()
		{
		}
	}
}
