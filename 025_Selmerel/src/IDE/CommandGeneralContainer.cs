/*
 * Placeholder command that carries only a localized descriptor and does nothing when run. It
 * always reports its popup as enabled.
 */
using Selmerel.Localization;

namespace Selmerel.IDE
{
    public class CommandGeneralContainer : CommandBaseWPF
	{
		public CommandGeneralContainer(LocalizableCommand descriptor)
		{
			Descriptor = descriptor;
		}

		public override bool PopupEnabled
		{
			get { return true; }
		}

		protected override void Perform()
		{
		}
	}
}
