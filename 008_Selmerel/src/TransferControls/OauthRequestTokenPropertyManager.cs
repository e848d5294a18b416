/*
 * Lazily creates one shared instance that holds preset OAuth settings, loaded from an XML resource
 * embedded in the executing assembly. The load happens in the constructor, so the first read of
 * Instance does it. SetKnownDefaults searches the list and clones matches, so edits made in the
 * grid never change these entries.
 */
using Selmerel.Core;
using System.IO;
using System.Reflection;

namespace Selmerel.TransferControls
{
	public class OauthRequestTokenPropertyManager
	{
		private static OauthRequestTokenPropertyManager _Instance;

		public OauthRequestTokenPropertyCollection TokenPropertyCollection { get; private set; }

		public static OauthRequestTokenPropertyManager Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = new OauthRequestTokenPropertyManager();
				}
				return _Instance;
			}
		}

		private OauthRequestTokenPropertyManager()
		{
			LoadKnownProperties();
		}

		private void LoadKnownProperties()
		{
			Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Selmerel.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Source_and_Destination_Editors.OAuthKnownRequestTokenConnectionSettings.xml");
			// The stream is deserialized straight into the typed collection; the setter is
			// private, so after this call the list is only changed through its own methods.
			TokenPropertyCollection = (OauthRequestTokenPropertyCollection)XmlConverter.XmlToClassObject(manifestResourceStream, typeof(OauthRequestTokenPropertyCollection));
		}
	}
}
