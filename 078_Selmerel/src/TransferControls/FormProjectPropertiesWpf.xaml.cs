/*
 * Code-behind of the project properties dialog, which shows the project name and its regression
 * settings and writes control edits straight back to the assigned Project. Setting Project calls
 * RefreshView. RefreshView fills the controls while _ModifiedByRefresh is true, so the change
 * handlers ignore those programmatic updates instead of writing the same values back. The OK
 * handler stamps the project directory and the basic flag onto the regression properties before
 * the base handler runs.
 */
using System;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.DataModel;

namespace Selmerel.TransferControls
{
    public partial class FormProjectPropertiesWpf
    {
        /// <summary>
        /// True only while RefreshView copies project values into the controls; every change
        /// handler returns early while it is set.
        /// </summary>
        private bool _ModifiedByRefresh;
        private Project _Project;

        public FormProjectPropertiesWpf()
        {
            InitializeComponent();
            fileTextBoxWithButtonControlRegressionBaselineDir.FilePathChanged +=
                fileTextBoxWithButtonControlRegressionBaselineDir_FilePathChanged;
            fileTextBoxWithButtonRegressionCurrentDir.FilePathChanged +=
                fileTextBoxWithButtonControlRegressionCurrentDir_FilePathChanged;

            selmerelNumericUpDownDataValidation.ValueChanged += SelmerelNumericUpDownDataValidation_ValueChanged;
            SetNumericUpdownBounds();
        }

        /// <summary>
        /// Assigning a project refreshes the view at once, so a null value throws when RefreshView
        /// reads its name.
        /// </summary>
        public Project Project
        {
            get { return _Project; }
            set
            {
                _Project = value;
                RefreshView();
            }
        }

        /// <summary>
        /// The records limit may range from 1 up to long.MaxValue.
        /// </summary>
        private void SetNumericUpdownBounds()
        {
            selmerelNumericUpDownDataValidation.Maximum = long.MaxValue;
            selmerelNumericUpDownDataValidation.Minimum = 1;
        }

        private void SelmerelNumericUpDownDataValidation_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Writes straight to the project, so the limit changes as soon as the control does,
            // before OK is pressed.
            Project.RegressionProperties.DataValidationRecordsLimit =
                (int)selmerelNumericUpDownDataValidation.Value!.Value;
        }

        private void fileTextBoxWithButtonControlRegressionBaselineDir_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }


            // The chosen path object is stored on the project and its UNC path is then refreshed;
            // a cleared path stays null and skips the refresh.
            Project.RegressionProperties.BaselineDirectory = fileTextBoxWithButtonControlRegressionBaselineDir.FilePath;
            Project.RegressionProperties.BaselineDirectory?.UpdateUncPath();
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Regression properties receive the project's directory and are marked basic before
            // the base OK handling.
            Project.RegressionProperties.ProjectPath = Project.Directory;
            Project.RegressionProperties.IsBasic = true;

            base.bitmapButtonOK_Click(sender, e);
        }

        private void fileTextBoxWithButtonControlRegressionCurrentDir_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Project.RegressionProperties.CurrentDirectory = fileTextBoxWithButtonRegressionCurrentDir.FilePath;
            Project.RegressionProperties.CurrentDirectory?.UpdateUncPath();
        }

        private void labelProjectName_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The label's content is written back as the project name; changes made by RefreshView
            // itself are skipped through the flag.
            Project.Name = labelProjectName.Content.ToString();
        }

        /// <summary>
        /// The flag is set before any control is touched and cleared afterwards. As a result, the
        /// FilePathChanged, ValueChanged and TextChanged handlers triggered by these assignments
        /// return early.
        /// </summary>
        private void RefreshView()
        {
            _ModifiedByRefresh = true;

            labelProjectName.Content = Project.Name;
            fileTextBoxWithButtonControlRegressionBaselineDir.FilePath = Project.RegressionProperties.BaselineDirectory;
            fileTextBoxWithButtonRegressionCurrentDir.FilePath = Project.RegressionProperties.CurrentDirectory;
            selmerelNumericUpDownDataValidation.Value = _Project.RegressionProperties.DataValidationRecordsLimit;

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Base strings are localised first; both directory pickers share the same default tag and
        /// label text and differ only in their descriptions.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelProjectNameHeading.Content =
                Localizable.Controls.FormProjectProperties_label1_Text;
            fileTextBoxWithButtonControlRegressionBaselineDir.Description =
                Localizable.Controls.FormProjectProperties_fileTextBoxWithButtonControlRegressionBaselineDir_Description;
            fileTextBoxWithButtonControlRegressionBaselineDir.DirectoryDefaultTag =
                Localizable.Controls.FormProjectProperties_fileTextBoxWithButtonControlRegressionDataDir_DirectoryDefaultTag;
            fileTextBoxWithButtonControlRegressionBaselineDir.FilePathLabelText =
                Localizable.Controls.FormProjectProperties_fileTextBoxWithButtonControlRegressionDataDir_FilePathLabelText;

            fileTextBoxWithButtonRegressionCurrentDir.Description =
                Localizable.Controls.FormProjectProperties_fileTextBoxWithButtonControlRegressionCurrentDir_Description;
            fileTextBoxWithButtonRegressionCurrentDir.DirectoryDefaultTag =
                Localizable.Controls.FormProjectProperties_fileTextBoxWithButtonControlRegressionDataDir_DirectoryDefaultTag;
            fileTextBoxWithButtonRegressionCurrentDir.FilePathLabelText =
                Localizable.Controls.FormProjectProperties_fileTextBoxWithButtonControlRegressionDataDir_FilePathLabelText;


            Title = Localizable.Controls.FormProjectProperties_Text;

            groupBoxDataValidation.Header =
                Localizable.Controls.FormProjectProperties_DataValidationRecordLimit;
            labelNoOfRecords.Content = Localizable.Controls.FormProjectProperties_DataValidationNoofRecords;
        }
    }
}
