/*
 * Holds the settings object that OauthLogin shows in its property grid. The base-URL constructor
 * takes a clone of a known preset whose APIEndpoint matches exactly. Otherwise it keeps the
 * built-in defaults and sets only APIEndpoint, which also fills the still-empty BaseUrl. The other
 * constructors only run designer initialization.
 */
using System.ComponentModel;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
	public class OauthRequestTokenProperties : Component
	{
		private IContainer components;

		private OauthRequestTokenProperty _CurrentInstance = new OauthRequestTokenProperty();

		public OauthRequestTokenProperty CurrentInstance
		{
			get
			{
				return _CurrentInstance;
			}
			set
			{
				_CurrentInstance = value;
			}
		}

		/// <summary>
		/// This constructor skips InitializeComponent, so components stays null and Dispose has
		/// nothing of its own to release.
		/// </summary>
		public OauthRequestTokenProperties(string baseUrl)
		{
			SetKnownDefaults(baseUrl);
		}

		public OauthRequestTokenProperties()
		{
			InitializeComponent();
		}

		public OauthRequestTokenProperties(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		private void SetKnownDefaults(string apiEndpoint)
		{
			// Matches on exact APIEndpoint. A match hands over a copy of the manager's shared entry,
			// so grid edits leave the known defaults unchanged.
			OauthRequestTokenProperty oauthRequestTokenProperty = OauthRequestTokenPropertyManager.Instance.TokenPropertyCollection.Find((OauthRequestTokenProperty p) => p.APIEndpoint == apiEndpoint);
			if (oauthRequestTokenProperty != null)
			{
				CurrentInstance = oauthRequestTokenProperty.CloneObject();
			}
			else
			{
				// The default instance has a null BaseUrl, so this assignment also copies the URL
				// into BaseUrl.
				CurrentInstance.APIEndpoint = apiEndpoint;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
