/*
 * Keeps the Google API settings of an AuthenticationSetup in step with the checkbox and two text
 * boxes. Assigning CurrentInstance fills the controls from the model, and the change handlers
 * write user edits back. _Refreshing is raised while the view is filled, so the handlers don't
 * write back values that were just loaded.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.WindowsControls.Authentication_and_Authorization
{
	public partial class AuthenticationSettingsControl : UserControl
	{
		private bool _Refreshing;
		private AuthenticationSetup _AuthenticationSetup;

		public AuthenticationSetup CurrentInstance
		{
			get { return _AuthenticationSetup; }
			set
			{
				_AuthenticationSetup = value;
				RefreshView();
			}
		}

		private void RefreshView()
		{
			// A null assignment returns early and leaves the controls showing the previous values.
			if (CurrentInstance == null)
			{
				return;
			}

			_Refreshing = true;
			RefreshCheckBoxes();

			textBoxGoogleApiKey.Text = CurrentInstance.GoogleApiInfo.ApiKey;
			textBoxGoogleApiSecret.Text = CurrentInstance.GoogleApiInfo.ApiSecret.Value;

			RefreshEnableDisable();

			_Refreshing = false;
		}

		private void RefreshCheckBoxes()
		{
			checkBoxGoogleAuthentication.Checked = CurrentInstance.GoogleApiInfo.Enabled;
		}

		public AuthenticationSettingsControl()
		{
			InitializeComponent();
		}

		private void checkBoxAuth_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			CurrentInstance.GoogleApiInfo.Enabled = checkBoxGoogleAuthentication.Checked;

			RefreshEnableDisable();
		}

		private void RefreshEnableDisable()
		{
			// Both text boxes follow the Enabled flag, so unchecking the box disables key and
			// secret entry.
			textBoxGoogleApiSecret.Enabled =
				textBoxGoogleApiKey.Enabled = CurrentInstance.GoogleApiInfo.Enabled;
		}

		private void textBoxGoogleApiKey_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			CurrentInstance.GoogleApiInfo.ApiKey = textBoxGoogleApiKey.Text;
		}

		private void textBoxGoogleApiSecret_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			// Each keystroke replaces the whole EncryptedString instead of changing the existing
			// one.
			CurrentInstance.GoogleApiInfo.ApiSecret = new EncryptedString
			{
				Value = textBoxGoogleApiSecret.Text
			};
		}
	}
}
