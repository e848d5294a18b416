/*
 * Edits token settings in six text boxes and writes each edit straight back to one of two targets:
 * Connection.Authentication when Connection is set, otherwise DbInfo.WebAuthentication. Assigning
 * either property a non-null value calls RefreshView, which copies that target's six values into
 * the boxes; Connection is checked first, so it wins whenever both are assigned. The constructor
 * wires each box's TextChanged to a handler that copies the box into the matching field. The
 * shared _Refreshing flag stops those handlers from writing back the values RefreshView is
 * loading.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using System;

namespace Selmerel.WindowsControls
{
    public partial class AccessTokenAuthenticationControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Preferred target: when non-null, RefreshView and every handler use its Authentication
        /// and ignore DbInfo.
        /// </summary>
        private FtpConnectInfo _Connection;
        /// <summary>
        /// Fallback target, used only while Connection is null.
        /// </summary>
        private DatabaseInfo _DbInfo;
        /// <summary>
        /// True only while RefreshView assigns the boxes; each TextChanged handler returns at once
        /// while it is set, so loading does not echo the same values back into the target.
        /// </summary>
        private bool _Refreshing;

        public DatabaseInfo DbInfo
        {
            get => _DbInfo;
            set
            {
                // Assigning null stores it without refreshing, so the boxes keep the last values
                // shown.
                _DbInfo = value;
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        public FtpConnectInfo Connection
        {
            get => _Connection;
            set
            {
                // A non-null Connection is redisplayed even if DbInfo was shown before; null
                // leaves the boxes as they are.
                _Connection = value;
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        public AccessTokenAuthenticationControlWPF()
        {
            InitializeComponent();
            // Each handler maps one box to the field of the same name, except the client ID and
            // secret boxes, which write ConsumerKey.Value and ConsumerSecret.Value.
            textBoxProjectId.TextChanged += textBoxProjectId_TextChanged;
            textBoxAccessToken.TextChanged += textBoxAccessToken_TextChanged;
            textBoxRefreshToken.TextChanged += textBoxRefreshToken_TextChanged;
            textBoxTokenUrl.TextChanged += textBoxTokenUrl_TextChanged;
            textBoxClientId.TextChanged += textBoxClientId_TextChanged;
            textBoxClientSecret.TextChanged += textBoxClientSecret_TextChanged;
        }

        private void RefreshView()
        {
            // The assignments below raise TextChanged synchronously; with the flag set, those
            // handlers return without writing.
            _Refreshing = true;

            // The ?. short-circuits the whole chain, so with both targets null a box would get
            // null; both setters call this only after storing a non-null value, so a target is
            // present.
            textBoxProjectId.Text = Connection != null ? Connection.Authentication.ProjectId : DbInfo?.WebAuthentication.ProjectId;
            textBoxAccessToken.Text = Connection != null ? Connection.Authentication.AccessToken : DbInfo?.WebAuthentication.AccessToken;
            textBoxRefreshToken.Text = Connection != null ? Connection.Authentication.RefreshToken : DbInfo?.WebAuthentication.RefreshToken;
            textBoxTokenUrl.Text = Connection != null ? Connection.Authentication.TokenUrl : DbInfo?.WebAuthentication.TokenUrl;
            // Client ID and secret come from the Value of ConsumerKey and ConsumerSecret rather
            // than from plain string fields.
            textBoxClientId.Text = Connection != null ? Connection.Authentication.ConsumerKey.Value : DbInfo?.WebAuthentication.ConsumerKey.Value;
            textBoxClientSecret.Text = Connection != null ? Connection.Authentication.ConsumerSecret.Value : DbInfo?.WebAuthentication.ConsumerSecret.Value;
            // Cleared only after all six boxes are set, so edits from here on are written through
            // to the target.
            _Refreshing = false;
        }

        private void textBoxProjectId_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            // Like the other handlers, typing a project ID with neither target set changes nothing.
            if (Connection != null)
            {
                // DbInfo is written only when Connection is null, the same precedence RefreshView
                // uses to load the boxes.
                Connection.Authentication.ProjectId = textBoxProjectId.Text;
            }
            else
            {
                if (DbInfo != null)
                {
                    DbInfo.WebAuthentication.ProjectId = textBoxProjectId.Text;
                }
            }
        }

        private void textBoxAccessToken_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            if (Connection != null)
            {
                Connection.Authentication.AccessToken = textBoxAccessToken.Text;
            }
            else
            {
                if (DbInfo != null)
                {
                    DbInfo.WebAuthentication.AccessToken = textBoxAccessToken.Text;
                }
            }
        }

        private void textBoxRefreshToken_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            if (Connection != null)
            {
                Connection.Authentication.RefreshToken = textBoxRefreshToken.Text;
            }
            else
            {
                if (DbInfo != null)
                {
                    DbInfo.WebAuthentication.RefreshToken = textBoxRefreshToken.Text;
                }
            }
        }

        private void textBoxTokenUrl_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            if (Connection != null)
            {
                Connection.Authentication.TokenUrl = textBoxTokenUrl.Text;
            }
            else
            {
                if (DbInfo != null)
                {
                    DbInfo.WebAuthentication.TokenUrl = textBoxTokenUrl.Text;
                }
            }
        }

        private void textBoxClientId_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            if (Connection != null)
            {
                // Sets the nested Value on the existing ConsumerKey object rather than replacing
                // the object itself.
                Connection.Authentication.ConsumerKey.Value = textBoxClientId.Text;
            }
            else
            {
                if (DbInfo != null)
                {
                    DbInfo.WebAuthentication.ConsumerKey.Value = textBoxClientId.Text;
                }
            }
        }

        private void textBoxClientSecret_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            if (Connection != null)
            {
                Connection.Authentication.ConsumerSecret.Value = textBoxClientSecret.Text;
            }
            else
            {
                if (DbInfo != null)
                {
                    DbInfo.WebAuthentication.ConsumerSecret.Value = textBoxClientSecret.Text;
                }
            }
        }

        protected override void LocalizeStrings()
        {
            // The base implementation runs first, then the six labels take their localized
            // captions.
            base.LocalizeStrings();
            labelTokenUrl.Content = Localizable.Controls.TokenURI;
            labelProjectId.Content = Localizable.Controls.ProjectID;
            labelAccessToken.Content = Localizable.Controls.AccessToken;
            labelClientId.Content = Localizable.Controls.ClientID;
            labelClientSecret.Content = Localizable.Controls.ClientSecret;
            labelRefreshToken.Content = Localizable.Controls.RefreshToken;
        }
    }
}
