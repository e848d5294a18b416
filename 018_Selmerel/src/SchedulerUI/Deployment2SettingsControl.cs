/*
 * Edits the name and archive path of one Deployment2. CurrentInstance is changed in place: the
 * text box and the file picker write straight back into it from their change handlers. RefreshView
 * and CreateNew fill the controls while the _ModifiedByRefresh flag is set, so those handler
 * writes are skipped. Verify checks the instance's required fields.
 */
using System;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Scheduler;
using Selmerel.Persistence;
using Selmerel.Transfer;

namespace Selmerel.SchedulerUI
{
    public partial class Deployment2SettingsControl : UserControl
    {
        public delegate void NoParamDelegate ();

        private bool _ModifiedByRefresh;

        private Deployment2 _CurrentInstance;

        public Deployment2 CurrentInstance {

            get => _CurrentInstance;

            set {

                _CurrentInstance = value;

                if (_CurrentInstance != null) {

                    // A null assignment stores null but leaves the controls showing the previous
                    // values.
                    RefreshView ();
                }
            }
        }

        public Deployment2SettingsControl ()
        {
            InitializeComponent ();

            CreateNew ();

            filePathTextBoxAndButtonWithCloudControlArchive.FilePathChanged += FilePathTextBoxAndButtonWithCloudControlArchive_FilePathChanged;
            // Replaces the Excel file type that the designer set.
            filePathTextBoxAndButtonWithCloudControlArchive.FileTypes = FileTypes.Asdb;
        }

        #region Event Handlers

        private void FilePathTextBoxAndButtonWithCloudControlArchive_FilePathChanged (object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) {

                return;
            }

            CurrentInstance.ArchivePath = filePathTextBoxAndButtonWithCloudControlArchive.FilePath.Path;
        }

        #endregion

        #region Methods

        private void RefreshView ()
        {
            _ModifiedByRefresh = true;

            textBoxDeploymentName.Text = CurrentInstance.Name;
            filePathTextBoxAndButtonWithCloudControlArchive.FilePath = new FilePath { Path = CurrentInstance.ArchivePath };
            // An existing deployment's archive path is shown but cannot be changed; only CreateNew
            // enables the picker again.
            filePathTextBoxAndButtonWithCloudControlArchive.Enabled = false;

            _ModifiedByRefresh = false;
        }

        private void textBoxDeploymentName_TextChanged (object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) {

                return;
            }

            CurrentInstance.Name = textBoxDeploymentName.Text;
        }

        public void CreateNew ()
        {
            if (InvokeRequired) {

                var d = new NoParamDelegate (CreateNew);
                Invoke (method: d);

                return;
            }

            _ModifiedByRefresh = true;

            // The setter runs RefreshView, which disables the archive picker, so the picker is
            // enabled again below, after this assignment.
            CurrentInstance = new Deployment2 ();

            textBoxDeploymentName.Text = string.Empty;
            filePathTextBoxAndButtonWithCloudControlArchive.FilePath = new FilePath ();
            filePathTextBoxAndButtonWithCloudControlArchive.Enabled = true;

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Throws a plain Exception with a readable message when the name or the archive path is
        /// null or empty. Otherwise it returns normally and changes nothing.
        /// </summary>
        public void Verify ()
        {
            if (string.IsNullOrEmpty (CurrentInstance.Name)) {

                throw new Exception (message: "Deployment Name cannot be empty.");
            }
            if (string.IsNullOrEmpty (CurrentInstance.ArchivePath)) {

                throw new Exception (message: "Archive file path cannot be empty.");
            }
        }

        #endregion
    }
}
