/*
 * Edits the Microsoft Access part of a DatabaseInfo: the file path, the password and the exclusive
 * and workgroup flags. RefreshView copies DbInfo into the controls under
 * _IsChangingProgrammatically. Each change handler checks that flag and a null DbInfo before
 * writing a control's value back into DbInfo. A new file path raises DatabaseSelected at once,
 * while password edits are stored silently and announced when the password box loses focus. The
 * test button hands DbInfo to a modal tester window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.BaseControls.Common;

namespace Selmerel.WindowsControls
{
    public partial class MSAccessConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {
        private DatabaseInfo _DbInfo;
        /// <summary>
        /// Public field behind FileContextProvider; setting the property instead also forwards the
        /// value to the file picker.
        /// </summary>
        public IProvidesFileContext _FileContextProvider;
        /// <summary>
        /// True while RefreshView or a checkbox handler sets controls, so the change handlers do
        /// not echo those values back into DbInfo.
        /// </summary>
        private bool _IsChangingProgrammatically = false;
        
        public MSAccessConnectionControlWPF()
        {
            ProviderType = DataProviderType.MSAccess;
            InitializeComponent();
            // Configures the picker to read only the two Access file types; the label text set
            // here is replaced later by LocalizeStrings.
            filePathTextBoxAndButtonWithCloudControl.FilePathChanged += filePathTextBoxAndButtonWithCloudControl_FilePathChanged;
            filePathTextBoxAndButtonWithCloudControl.AllowFileEdit = true;
            filePathTextBoxAndButtonWithCloudControl.AllowSkinning = true;
            filePathTextBoxAndButtonWithCloudControl.ApplyControlFormatting = false;
            filePathTextBoxAndButtonWithCloudControl.Description = "File Location";
            filePathTextBoxAndButtonWithCloudControl.FileContextProvider = null;
            filePathTextBoxAndButtonWithCloudControl.DirectoryDefaultTag = "GeneralDirectory";
            filePathTextBoxAndButtonWithCloudControl.FileContext = null;
            filePathTextBoxAndButtonWithCloudControl.FilePathLabelText = "File Path:";
            filePathTextBoxAndButtonWithCloudControl.FileTypes = new FileType[]
            {
                FileType.Access, FileType.AccessCompiled
            };
            filePathTextBoxAndButtonWithCloudControl.FileUsage = FileUsage.Read;
            filePathTextBoxAndButtonWithCloudControl.IsDirectory = false;
            buttonLoadXML.Click += buttonLoadXML_Click;
            buttonTestConnection.Click += buttonTestConnection_Click;
            checkBoxExclusive.Checked += checkBoxExclusive_CheckedChanged;
            checkBoxExclusive.Unchecked += checkBoxExclusive_CheckedChanged;
            checkBoxWorkgroup.Checked += checkBoxWorkgroup_CheckedChanged;
            checkBoxWorkgroup.Unchecked += checkBoxWorkgroup_CheckedChanged;
            // Each password keystroke updates DbInfo, while the selection event fires only when
            // the box loses focus.
            textBoxPwd.PasswordChanged += textBoxPwd_TextChanged;
            textBoxPwd.LostFocus += textBoxPwd_LostFocus;

        }

        public IProvidesFileContext FileContextProvider
        {
            get => _FileContextProvider;
            set
            {
                _FileContextProvider = value;
                // Keeps the picker's own FileContextProvider in sync with this control's.
                filePathTextBoxAndButtonWithCloudControl.FileContextProvider = FileContextProvider;
            }
        }
        private void RefreshView()
        {
            _IsChangingProgrammatically = true;
            // A null DbInfo blanks every control rather than leaving the previous connection's
            // values.
            if (DbInfo != null)
            {
                filePathTextBoxAndButtonWithCloudControl.FilePath = DbInfo.FilePathResolved;
                textBoxPwd.Password = DbInfo.Password;
                checkBoxExclusive.IsChecked = DbInfo.IsAccessExclusive;
                checkBoxWorkgroup.IsChecked = DbInfo.IsAccessWorkgroup;
            }
            else
            {
                filePathTextBoxAndButtonWithCloudControl.FilePath = new FilePath();
                textBoxPwd.Password = string.Empty;
                checkBoxExclusive.IsChecked = false;
                checkBoxWorkgroup.IsChecked = false;
            }

            _IsChangingProgrammatically = false;
        }
        
        void filePathTextBoxAndButtonWithCloudControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_IsChangingProgrammatically || _DbInfo == null)
                return;
            // Ignored until DbInfo has been assigned; unlike the BigQuery panel, DbInfo is never
            // created on demand here.
            _DbInfo.FilePathResolved = filePathTextBoxAndButtonWithCloudControl.FilePath;
            RaiseDatabaseInfoChangedEvent(true);
        }

        /// <summary>
        /// Raises DatabaseSelected with the _DbInfo instance itself in the event arguments.
        /// </summary>
        private void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
        {
            if (DatabaseSelected != null)
            {
                var e = new DatabaseInfoEventArgs(isInfoValid)
                    {DataBaseInfo = _DbInfo};
                DatabaseSelected(e);
            }
        }
        
        /// <summary>
        /// This parameterless overload raises DatabaseModified instead, and always marks the info
        /// as valid.
        /// </summary>
        private void RaiseDatabaseInfoChangedEvent()
        {
            if (DatabaseModified != null)
            {
                var e = new DatabaseInfoEventArgs(true)
                {DataBaseInfo = _DbInfo};
                DatabaseModified(e);
            }
        }

        void textBoxPwd_TextChanged(object sender, EventArgs e)
        {
            if (_IsChangingProgrammatically || DbInfo == null)
                return;

            // Stored without an event; the selection event follows on LostFocus.
            DbInfo.Password = textBoxPwd.Password;
        }

        void textBoxPwd_LostFocus(object sender, EventArgs e)
        {
            // Raised on every loss of focus, whether or not the password changed.
            RaiseDatabaseInfoChangedEvent(true);
        }

        void checkBoxWorkgroup_CheckedChanged(object sender, EventArgs e)
        {
            if (_IsChangingProgrammatically || DbInfo == null)
                return;

            // Neither checkbox handler raises an event; the flag change reaches listeners only
            // through DbInfo itself.
            DbInfo.IsAccessWorkgroup = checkBoxWorkgroup.IsChecked.Value;

            // Workgroup and exclusive mode are kept mutually exclusive: turning one on clears the
            // other in both the UI and DbInfo, under the guard so the other handler does not run.
            // Turning one off changes nothing else.
            if (DbInfo.IsAccessWorkgroup)
            {
                _IsChangingProgrammatically = true;
                checkBoxExclusive.IsChecked = false;
                DbInfo.IsAccessExclusive = false;
                _IsChangingProgrammatically = false;
            }
        }

        void checkBoxExclusive_CheckedChanged(object sender, EventArgs e)
        {
            if (_IsChangingProgrammatically || DbInfo == null)
                return;

            DbInfo.IsAccessExclusive = checkBoxExclusive.IsChecked.Value;

            // Same rule as the workgroup handler, applied from the other side.
            if (DbInfo.IsAccessExclusive)
            {
                _IsChangingProgrammatically = true;
                checkBoxWorkgroup.IsChecked = false;
                DbInfo.IsAccessWorkgroup = false;
                _IsChangingProgrammatically = false;
            }
        }

        void buttonTestConnection_Click(object sender, EventArgs e)
        {

            // The tester window gets the same DbInfo object, so it tests the values as currently
            // entered.
            var win = new DataSourceTesterFormWPF
            {
                DatabaseInfo = DbInfo
            };
            win.ShowDialog();
        }

        void buttonLoadXML_Click(object sender, EventArgs e)
        {
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label3.Content = Localizable.Controls.MSAccessConnectionControl_label3_Text;
            checkBoxWorkgroup.Content = Localizable.Controls.MSAccessConnectionControl_checkBoxWorkgroup_Text;
            checkBoxExclusive.Content = Localizable.Controls.MSAccessConnectionControl_checkBoxExclusive_Text;            
            // Replaces the picker label hardcoded in the constructor with the localized text.
            filePathTextBoxAndButtonWithCloudControl.FilePathLabelText = Localizable.Controls.MSAccessConnectionControl_fileTextBoxAndButton_FilePathLabelText;                        
            buttonLoadXML.Content = Localizable.Controls.MSAccessConnectionControl_buttonLoadXML_Text;
            buttonTestConnection.Content = Localizable.Controls.MSAccessConnectionControl_buttonTestConnection_Text;

            label3.Content = Localizable.Controls.MSAccessConnectionControl_label3_Text;
            checkBoxWorkgroup.Content = Localizable.Controls.MSAccessConnectionControl_checkBoxWorkgroup_Text;
            checkBoxExclusive.Content = Localizable.Controls.MSAccessConnectionControl_checkBoxExclusive_Text;
        }

        public DataProviderType ProviderType { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo DbInfo
        {
            // There is no lazy creation here, so the getter can return null.
            get => _DbInfo;
            set
            {
                _DbInfo = value;
                // Refreshes even for null, which blanks the controls.
                RefreshView();
            }
        }

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;

        /// <summary>
        /// These options do not apply to Access files: they always read false and ignore
        /// assignments.
        /// </summary>
        public bool ShowAdditionalInfo { get => false; set { } }

        public bool ShowSchema { get => false; set { } }

        public bool AskForDatabaseName { get => false; set { } }
    }
}
