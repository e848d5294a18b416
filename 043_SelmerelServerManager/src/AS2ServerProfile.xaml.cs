/*
 * Edits one AS2Setup through a form: the AS2 ID text box, a password box built in code and placed
 * inside the private-certificate file control, and three file controls for the server upload
 * directory and the public and private certificates. Assigning AS2Setup stamps the server URL onto
 * it and runs RefreshView, which pushes the setup's values into the controls while
 * _ModifiedByRefresh is set. After that, each control's change handler writes its value straight
 * back into the same AS2Setup object. The hosting control calls IsDirty, IsAnyFieldEmpty and
 * IsPasswordValid before saving.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Docking;
using QuaneniaSoftware.Windows.Controls.Ribbon;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using QuaneniaSoftware.Windows.Controls.Ribbon.Primitives;
using QuaneniaSoftware.Windows.Media.Animation;
using QuaneniaSoftware.Windows.Themes;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Interaction logic for AS2ServerProfile.xaml
	/// </summary>
	public partial class AS2ServerProfile : BaseControl_WPF
	{
		/// <summary>
		/// The setup being edited. The change handlers write into this object itself, so whoever
		/// assigned it sees every edit without a separate read-back step.
		/// </summary>
		private AS2Setup _AS2Setup;

	    /// <summary>
	    /// Created in AddPasswodBixInFileControl, not in XAML, so it is null until the constructor
	    /// reaches that call.
	    /// </summary>
	    private PasswordBox textBoxCertificatePassword { get; set; }

        /// <summary>
        /// True only while RefreshView copies the setup into the controls. Each change handler
        /// checks it so that loading values does not write them back one by one.
        /// </summary>
        private bool _ModifiedByRefresh;

		/// <summary>
		/// True when any field holds non-blank text, not when a value differs from what was loaded,
		/// so a freshly loaded profile with an AS2 ID already counts as dirty.
		/// </summary>
		public bool IsDirty => IsTextModified(); 

        /// <summary>
        /// The call order matters here: the password box must exist before InitializeEventHandlers
        /// subscribes to its PasswordChanged event.
        /// </summary>
        public AS2ServerProfile()
		{
			InitializeComponent();
			this.buttonCopy.ImageSourceSmall = IconManager.GetImage(Localizable.Images.Copy16);

            InitializeFileTextBoxes();
            AddPasswodBixInFileControl();
            InitializeEventHandlers();
        }

	    private void AddPasswodBixInFileControl()
	    {
	        // The label and password box sit side by side in a horizontal row with 5 units of
	        // space above and below, and AddRuntimeControl hands the row to the
	        // private-certificate control.
	        var sp = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 5, 0, 5) };   
            var passwordLabel = new TextBlock() {Text = Localizable.Strings.Password, VerticalAlignment = VerticalAlignment.Center, Width = 100};

            textBoxCertificatePassword = new PasswordBox { Width = 283 };

            sp.Children.Add(passwordLabel);
            sp.Children.Add(textBoxCertificatePassword);
            
	        this.fileTextBoxPrivateCertificate.AddRuntimeControl(sp);
        }

        /// <summary>
        /// Returns true as soon as one of the five fields has non-whitespace content; the password
        /// is read from the code-built box.
        /// </summary>
        private bool IsTextModified()
        {
            return !string.IsNullOrWhiteSpace(textBoxAS2ID.Text) ||
                !string.IsNullOrWhiteSpace(this.fileTextBoxPathInServer.FilePath.Path) ||
                !string.IsNullOrWhiteSpace(this.fileTextBoxPublicCertificate.FilePath.Path) ||
                !string.IsNullOrWhiteSpace(this.fileTextBoxPrivateCertificate.FilePath.Path) ||
                !string.IsNullOrWhiteSpace(textBoxCertificatePassword.Password);
        }

		/// <summary>
		/// Mirror of IsTextModified: true if any one of the same five fields is blank, so a save
		/// needs all of them filled.
		/// </summary>
		public bool IsAnyFieldEmpty()
		{
			return string.IsNullOrWhiteSpace(textBoxAS2ID.Text) ||
				string.IsNullOrWhiteSpace(textBoxCertificatePassword.Password) ||
				string.IsNullOrWhiteSpace(this.fileTextBoxPublicCertificate.FilePath.Path) ||
				string.IsNullOrWhiteSpace(this.fileTextBoxPrivateCertificate.FilePath.Path) ||
				string.IsNullOrWhiteSpace(this.fileTextBoxPathInServer.FilePath.Path);

        }

		public bool IsPasswordValid()
		{
			// isValid starts true and message empty. ValidateCertificate receives both by ref and
			// may change them based on the private-certificate path and the entered password.
			var isValid = true;
			var message = string.Empty;
			AS2FieldValidator.ValidateCertificate(ref isValid, ref message, new CertificateInfo(fileTextBoxPrivateCertificate.FilePath, textBoxCertificatePassword.Password));
			if (!isValid)
			{
                // The message is shown here, so callers only branch on the returned flag.
                InfoBoxWPF.ShowMessage(message);
			}
			return isValid;
		}
        /// <summary>
        /// Configures all three file controls alike apart from description, default tag and file
        /// type, then adjusts the two certificate controls at the end.
        /// </summary>
        private void InitializeFileTextBoxes()
        {
            // Common settings for PathInServer
            fileTextBoxPathInServer.AllowFileEdit = true;
            fileTextBoxPathInServer.ApplyControlFormatting = false;
            fileTextBoxPathInServer.Description = "Server Upload Directory";
            fileTextBoxPathInServer.FileContextProvider = null;
            fileTextBoxPathInServer.DirectoryDefaultTag = "PathInServer";
            fileTextBoxPathInServer.FileContext = null;
            fileTextBoxPathInServer.FilePathLabelText = "Path:";
            // The upload path control accepts only directories and keeps IsDirectory true.
            fileTextBoxPathInServer.FileTypes = new[] { FileType.Directory };
            fileTextBoxPathInServer.FileUsage = FileUsage.Intermediate;
            fileTextBoxPathInServer.IsDirectory = true;
            fileTextBoxPathInServer.SuspendFocusBasedNotification = false;

            // Common settings for PublicCertificate
            fileTextBoxPublicCertificate.AllowFileEdit = true;
            fileTextBoxPublicCertificate.ApplyControlFormatting = false;
            fileTextBoxPublicCertificate.Description = "Public Certificate";
            fileTextBoxPublicCertificate.FileContextProvider = null;
            fileTextBoxPublicCertificate.DirectoryDefaultTag = "PublicCertificate";
            fileTextBoxPublicCertificate.FileContext = null;
            fileTextBoxPublicCertificate.FilePathLabelText = "Path:";
            fileTextBoxPublicCertificate.FileTypes = new[] { FileType.Cer };
            fileTextBoxPublicCertificate.FileUsage = FileUsage.Intermediate;
            fileTextBoxPublicCertificate.IsDirectory = true;
            fileTextBoxPublicCertificate.SuspendFocusBasedNotification = false;

            // Common settings for PrivateCertificate
            fileTextBoxPrivateCertificate.AllowFileEdit = true;
            fileTextBoxPrivateCertificate.ApplyControlFormatting = false;
            fileTextBoxPrivateCertificate.Description = "Private Certificate";
            fileTextBoxPrivateCertificate.FileContextProvider = null;
            fileTextBoxPrivateCertificate.DirectoryDefaultTag = "PrivateCertficates";
            fileTextBoxPrivateCertificate.FileContext = null;
            fileTextBoxPrivateCertificate.FilePathLabelText = "Path:";
            fileTextBoxPrivateCertificate.FileTypes = new[] { FileType.Pfx };
            fileTextBoxPrivateCertificate.FileUsage = FileUsage.Intermediate;
            fileTextBoxPrivateCertificate.IsDirectory = true;
            fileTextBoxPrivateCertificate.SuspendFocusBasedNotification = false;

            // These lines run after the shared block. They reverse its IsDirectory true for both
            // certificate controls so those pick single files, and set OverrideLocalRestriction on
            // the certificate controls only.
            fileTextBoxPublicCertificate.OverrideLocalRestriction = true;
            fileTextBoxPublicCertificate.IsDirectory = false;

            fileTextBoxPrivateCertificate.OverrideLocalRestriction = true;
            fileTextBoxPrivateCertificate.IsDirectory = false;
        }

        /// <summary>
        /// Wires the five field controls to handlers that copy their values into AS2Setup, and the
        /// copy button to the clipboard handler.
        /// </summary>
        private void InitializeEventHandlers()
        {
            this.fileTextBoxPathInServer.FilePathChanged += FileTextBoxPathInServer_FilePathChanged;
            this.fileTextBoxPublicCertificate.FilePathChanged += FileTextBoxPublicCertificate_FilePathChanged;
            this.fileTextBoxPrivateCertificate.FilePathChanged += FileTextBoxPrivateCertificate_FilePathChanged;
            this.textBoxAS2ID.TextChanged += TextBoxAS2ID_TextChanged;
            this.textBoxCertificatePassword.PasswordChanged += TextBoxCertificatePassword_TextChanged;
            this.buttonCopy.Click += ButtonCopy_Click;
        }

        private void ButtonCopy_Click(object sender, EventArgs e)
        {
            // Copies the URL that the AS2Setup setter stored on the setup, which is the same text
            // shown in labelUrl.
            Clipboard.Clear();
            Clipboard.SetText(_AS2Setup.ServerUrl);
        }

	
        public AS2Setup AS2Setup
        {
            get { return _AS2Setup; }
            set
            {
                // The reference is stored first because RefreshView reads the AS2Setup property.
                _AS2Setup = value;

                // The URL is rebuilt on every assignment, replacing any ServerUrl the setup
                // already carried.
                _AS2Setup.ServerUrl = ConstructUri();
                labelUrl.Text = ConstructUri();
                RefreshView();
            }
        }

        /// <summary>
        /// Joins three parts with slashes: if ServerUri is S and the tenant name is T, the result
        /// is S/T/as2/server.
        /// </summary>
        private string ConstructUri() => ServerAsync.ServerUri + "/" + JaldaLinContext.Client.TenantName + "/as2/server";

        protected override void RefreshView()
        {
            // The flag is raised before the first assignment because setting Text, Password or
            // FilePath raises the change events this class handles. Without it, each handler would
            // copy a value back into AS2Setup partway through the load.
            _ModifiedByRefresh = true;
            textBoxAS2ID.Text = AS2Setup.AS2ID;
            textBoxCertificatePassword.Password = AS2Setup.CertificatePassword;
            fileTextBoxPublicCertificate.FilePath = AS2Setup.PublicCertificate;
            fileTextBoxPrivateCertificate.FilePath = AS2Setup.PrivateCertificate;
            fileTextBoxPathInServer.FilePath = AS2Setup.PathInServer;
            // Shows the URL that the AS2Setup setter stamped onto the setup.
            textBoxServerUrl.Text = AS2Setup.ServerUrl;

            _ModifiedByRefresh = false;
        }

        private void TextBoxCertificatePassword_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			// Copies the current password into the setup; the ID and the three path handlers below
			// follow the same pattern.
			AS2Setup.CertificatePassword = textBoxCertificatePassword.Password;
		}

		private void TextBoxAS2ID_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			AS2Setup.AS2ID = textBoxAS2ID.Text;
        }

		private void FileTextBoxPrivateCertificate_FilePathChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			// Stores the control's FilePath object on the setup, the same property RefreshView
			// reads back into the control.
			AS2Setup.PrivateCertificate = fileTextBoxPrivateCertificate.FilePath;
		}

		private void FileTextBoxPublicCertificate_FilePathChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			AS2Setup.PublicCertificate = fileTextBoxPublicCertificate.FilePath;
		}

		private void FileTextBoxPathInServer_FilePathChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			AS2Setup.PathInServer = fileTextBoxPathInServer.FilePath;
		}
	}
}
