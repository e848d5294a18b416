using System.Windows.Shell;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
	class CommandDebugSaveAppInitFile : DevCommandBase
	{
		public CommandDebugSaveAppInitFile()
		{
			Descriptor = new LocalizableCommand
			{
				MenuItemText = Localizable.Strings.SaveInitFile,
			};

			ShortcutKeys.Add(AKeys.Control | AKeys.I);
		}

		
        protected override void Perform()
		{
			try
			{
				// Save is called with null. The notification follows only a save that does not
				// throw.
				DMInitFile.Save(null);
				Notifier.Instance.Notify(Localizable.Strings.InitFileSaved);
			}
			catch (System.Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
