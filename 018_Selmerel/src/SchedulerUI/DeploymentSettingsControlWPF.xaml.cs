/*
 * Edits a Deployment object through a WPF form with fields for name, comment, archive file path,
 * config file path and an encrypt-files flag. When the control loads, it attaches change handlers
 * and fills the fields from CurrentDeployment. After that, each handler writes its field back to
 * the deployment. Assigning CurrentDeployment runs RefreshDeployment again, which sets _Refresh so
 * the handlers ignore the changes it makes itself. Unloading detaches the handlers, so a control
 * that is loaded again does not subscribe twice.
 */
#nullable disable

using System;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.SchedulerUI
{
    /// <summary>
    /// Interaction logic for DeploymentSettingsControlWPF.xaml
    /// </summary>
    public partial class DeploymentSettingsControlWPF : BaseUserControlWPF
    {
        public long UpdatedFilesDeploymentId { get; set; }

        public DeploymentSettingsControlWPF()
        {
            InitializeComponent();

            // Handlers are attached in OnLoaded and removed in OnUnloaded rather than here, so
            // each load and unload cycle leaves one subscription per event.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            textBoxName.TextChanged -= textBoxName_TextChanged;
            filePathArchive.FilePathChanged -= filePathArchive_FilePathChanged;
            filePathConfig.FilePathChanged -= filePathConfig_FilePathChanged;
            textBox1.TextChanged -= TextBoxComment_TextChanged;
            checkBoxEncryptFiles.Checked -= CheckBoxEncryptFiles_CheckedChanged;
            checkBoxEncryptFiles.Unchecked -= CheckBoxEncryptFiles_CheckedChanged;
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            filePathArchive.OverrideLocalRestriction = true;
            filePathConfig.OverrideLocalRestriction = true;
            filePathConfig.FileTypes = [FileType.ddconfig];
            filePathArchive.FileTypes = [FileType.ddarchive];

            // The control starts disabled, and RefreshDeployment enables it only when a deployment
            // is set.
            IsEnabled = false;

            textBoxName.TextChanged += textBoxName_TextChanged;
            filePathArchive.FilePathChanged += filePathArchive_FilePathChanged;
            filePathConfig.FilePathChanged += filePathConfig_FilePathChanged;
            textBox1.TextChanged += TextBoxComment_TextChanged;
            checkBoxEncryptFiles.Checked += CheckBoxEncryptFiles_CheckedChanged;
            checkBoxEncryptFiles.Unchecked += CheckBoxEncryptFiles_CheckedChanged;

            // The fields are filled after the handlers are attached, and _Refresh keeps those
            // fills from being written back.
            RefreshDeployment();
        }

        private Deployment _CurrentDeployment;
        public Deployment CurrentDeployment
        {
            get
            {
                return _CurrentDeployment;
            }
            set
            {
                _CurrentDeployment = value;
                // Every assignment, including null, refills the fields at once without writing
                // anything back to the deployment.
                RefreshDeployment();
            }
        }

        private void CheckBoxEncryptFiles_CheckedChanged(object sender, EventArgs e)
        {
            // There is no null check here because the control is disabled while CurrentDeployment
            // is null, and the edits RefreshDeployment makes are skipped by _Refresh.
            if (_Refresh) return;

            // IsChecked is a nullable bool, so an indeterminate checkbox is stored as false.
            _CurrentDeployment.EncryptFiles = checkBoxEncryptFiles.IsChecked ?? false;
        }

        private void TextBoxComment_TextChanged(object sender, EventArgs e)
        {
            if (_Refresh) return;

            _CurrentDeployment.Comment = textBox1.Text;
        }

        private void filePathConfig_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refresh || CurrentDeployment == null) return;

            // The deployment keeps the UNC form of the chosen path.
            _CurrentDeployment.UserConfigFilePath = filePathConfig.FilePath.UncPath;
        }

        private void filePathArchive_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refresh || CurrentDeployment == null) return;

            _CurrentDeployment.UserArchiveFilePath = filePathArchive.FilePath.UncPath;
        }

        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            if (_Refresh) return;

            _CurrentDeployment.Name = textBoxName.Text;
        }

        /// <summary>
        /// This is true only while RefreshDeployment runs, because TextChanged and Checked fire
        /// synchronously as each field is assigned.
        /// </summary>
        bool _Refresh;
        private void RefreshDeployment()
        {
            _Refresh = true;

            filePathArchive.ResetFilePathFocus();
            filePathConfig.ResetFilePathFocus();

            if (CurrentDeployment != null)
            {
                IsEnabled = true;
                textBoxName.Text = CurrentDeployment.Name;
                filePathArchive.FilePath = new FilePath(CurrentDeployment.UserArchiveFilePath, true);
                filePathConfig.FilePath = new FilePath(CurrentDeployment.UserConfigFilePath, true);
                textBox1.Text = CurrentDeployment.Comment;
                checkBoxEncryptFiles.IsChecked = CurrentDeployment.EncryptFiles;
            }
            else
            {
                // With no deployment, every field is cleared and the form is disabled.
                IsEnabled = false;
                textBoxName.Text = string.Empty;
                textBox1.Text = string.Empty;
                filePathArchive.FilePath = null;
                filePathConfig.FilePath = null;
                checkBoxEncryptFiles.IsChecked = false;
            }

            _Refresh = false;
        }

        protected override void LocalizeStrings()
        {
            // The base strings are localized first, and then the labels of this form are set.
            base.LocalizeStrings();

            LabelName.Content = Localizable.Controls.Name;
            LabelComment.Content = Localizable.Controls.Comment;

            LabelArchivePath.Content = Localizable.Controls.ArchiveFilePath;

            LabelConfiPath.Content = Localizable.Controls.ConfigFilePath;

            checkBoxEncryptFiles.Content = Localizable.Controls.EncryptFiles;
        }

        /// <summary>
        /// Shows the current text length against 512, so 40 characters display as "40/512". The
        /// handler does not limit the length itself.
        /// </summary>
        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            textBlockCount.Text = $"{textBox.Text.Length}/512";
        }
    }
}
