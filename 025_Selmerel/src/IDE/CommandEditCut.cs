/*
 * Cut command. It is enabled when the base check finds a cut, copy and paste document and that
 * document reports CanCut; the popup follows the same rule.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.IDE
{
    public class CommandEditCut : CommandEditCutPasteBase
	{
		public CommandEditCut()
		{
			Name = "Cut";
			Descriptor = Localizable.Commands.CommandEditCut;
			MenuImage = ToolbarImage = GetImage(Localizable.Images.Cut16);
		}

		public override bool Enabled
		{
			// base.Enabled runs first, so Document is not null when CanCut is read.
			get { return base.Enabled && Document.CanCut; }
		}

		public override bool PopupEnabled
		{
			get { return Enabled; }
		}

		protected override void Perform()
		{
			Document.Cut();
		}
	}
}
