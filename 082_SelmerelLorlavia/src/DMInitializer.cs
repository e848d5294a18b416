/*
 * Loads the application init file at startup and seeds the client user context with a default
 * standalone login and the file's preferences. On a normal shutdown, the current personalizer is
 * written back into that file after re-reading or rebuilding it.
 */
using Selmerel.Transfer.UiSupport;
using Selmerel.Persistence;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Lorlavia
{
	internal class DMInitializer
	{
		public bool Initialize(string initFilePath)
		{
			AppInitFilePersister appInitPersister = new AppInitFilePersister();
			DMInitFile DMInitFile = (DMInitFile) appInitPersister.BackupAndRead(initFilePath, typeof(DMInitFile));

			if(DMInitFile == null)
			{
				// When nothing is read, a default file is created and saved, so the preferences
				// below come from its defaults.
				DMInitFile = new DMInitFile();
				appInitPersister.Save(DMInitFile , initFilePath);
			}

			JaldaLinContext.Client.UserContext = new UserContext();
			JaldaLinContext.Client.UserContext.UserLogin = "Default";	// standalone default
			JaldaLinContext.Client.UserContext.LogonStatus = LogonStatus.NotLoggedIn;
			JaldaLinContext.Client.UserContext.Personalizer = DMInitFile.Preferences;

			return true;
		}

		public void Shutdown(string initFilePath, bool isCrash)
		{
			// After a crash the preferences are not saved, leaving the file as last written.
			if (isCrash)
				return;

			try
			{
				AppInitFilePersister appInitPersister = new AppInitFilePersister();

                DMInitFile applicationInitFile;

				if (!System.IO.File.Exists(initFilePath))
				{
					applicationInitFile = new DMInitFile();
				}
				else
				{
                    applicationInitFile = (DMInitFile)appInitPersister.Read(initFilePath, typeof(DMInitFile));
				}

				applicationInitFile.Preferences = JaldaLinContext.UserContext.Personalizer;

				appInitPersister.Save(applicationInitFile, initFilePath);
			}
			catch (CPObjectPersistenceException ex)
			{
				InfoBox.ShowError(ex, Localizable.Messages.ErrorSavingInitFile.Text);
			}
		}
	}
}
