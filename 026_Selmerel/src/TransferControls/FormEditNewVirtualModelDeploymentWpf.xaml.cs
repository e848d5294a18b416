/*
 * Dialog that collects the settings for deploying a virtual data model: a deployment name, the
 * views to include and a configuration file. The constructor stores the document, builds a
 * DeploymentInfo with defaults taken from it, fills the view drop-down and pushes the defaults
 * into the controls. Edits flow back into CurrentInstance through change handlers, which a
 * _Refreshing flag mutes while the code sets the controls itself. On OK the selected views are
 * copied in, and the name and views are validated before the base handler runs.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;

namespace Selmerel.TransferControls
{
    public partial class FormEditNewVirtualModelDeploymentWpf
    {
        /// <summary>
        /// Holds the values the dialog edits and hands on when confirmed.
        /// </summary>
        public DeploymentInfo CurrentInstance;

        /// <summary>
        /// True while RefreshView writes to the controls, so the change handlers do not copy those
        /// writes back as user edits.
        /// </summary>
        private bool _Refreshing;        

        DataModelDocumentBase _CurrentDataModelDocument;

        public FormEditNewVirtualModelDeploymentWpf(DataModelDocumentBase DataModelDocument)
        {
            InitializeComponent();

            Icon = IconManager.GetImage(Localizable.Images.DataModelDeploy);

            // Restricts the file picker to configuration files.
            configFilePathControl.FileTypes = new[] { FileType.Cfg };

            CurrentDataModelDocument = DataModelDocument;

            CurrentInstance = new DeploymentInfo();

            // Handlers are attached before RefreshView fills the controls; the _Refreshing flag
            // keeps that first fill from being copied back.
            textBoxDeploymentName.TextChanged += textBoxDeploymentName_TextChanged;

            configFilePathControl.FilePathChanged += configFilePathControl_FilePathChanged;

            InitializeDropDownMenu();
            InitializeDeploymentName();

            RefreshView();
        }

        private void InitializeDropDownMenu()
        {
            multiSelectDropDownButtonForKeys.ItemsSource = MakeDataViewCollection(CurrentDataModelDocument);
            multiSelectDropDownButtonForKeys.ItemsSource.Sort();
            // Preselects the view currently shown in the document.
            multiSelectDropDownButtonForKeys.SelectedItems = GetCurrentViewName();
        }

        private List<string> GetCurrentViewName()
        {
            var dataModelDocument = CurrentDataModelDocument as DataModelDocument;
            var viewNameList = new List<string>();
            // When the current view is the document itself, it is the main view and is listed
            // under the localized Main name.
            if (dataModelDocument?.CurrentView is DataModelDocument)
            {
                viewNameList.Add(Localizable.Strings.Main);
                return viewNameList;
            }

            viewNameList.Add(dataModelDocument?.CurrentView.Name);
            return viewNameList;
        }

        private List<string> MakeDataViewCollection(DataModelDocumentBase currentDataModelDocument)
        {
            // Returns null when the document is not a DataModelDocument.
            var views = (currentDataModelDocument as DataModelDocument)?.GetAllViews();
            return views?.Select(view => view.ViewName).ToList();
        }

        private void InitializeDeploymentName()
        {
            var dataModelName = Path.GetFileNameWithoutExtension(CurrentDataModelDocument.Name);

            // Falls back to a fixed name when the document name yields no file name, e.g. an empty
            // name.
            CurrentInstance.DataModelName = string.IsNullOrEmpty(dataModelName) ? "DataModelDeployment" : dataModelName;
            CurrentInstance.DeploymentName = CurrentInstance.DataModelName;

            // By default all views of the model are included; OK replaces this list with the
            // drop-down selection.
            CurrentInstance.Views = ((DataModelDocument)CurrentDataModelDocument).GetAllViews().Select(view => view.ViewName).ToList();

            // Defaults to the first .cfg file the project controller finds.
            CurrentInstance.ConfigFilePath = GetParametersFilePath();

            // Stores the model path relative to the current project path.
            CurrentInstance.VirtualDataModelName = FilePath.GetRelativePath(new FilePath(CurrentDataModelDocument.Name).UncPath, JaldaLinContext.Client.ProjectController?.CurrentProjectPath); 
        }

        private FilePath GetParametersFilePath()
        {
            return new FilePath(JaldaLinContext.Client.ProjectController.FindFilesForExtension(".cfg")?.Select(s=> s.Path).FirstOrDefault());
        }

        public DataModelDocumentBase CurrentDataModelDocument
        {
            get => _CurrentDataModelDocument;
            set
            {
                // A null assignment is ignored and the previous document is kept.
                if (value == null)
                {
                    return;
                }

                _CurrentDataModelDocument = value;
            }
        }

        void textBoxDeploymentName_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            CurrentInstance.DeploymentName = textBoxDeploymentName.Text;
        }

        void configFilePathControl_FilePathChanged(object sender, EventArgs e)
        {
            // Ignores programmatic updates and blank paths, and takes only a path that
            // Common.IsFilePathValid accepts, so an invalid entry leaves the previous config path
            // in place.
            if (_Refreshing || string.IsNullOrWhiteSpace(configFilePathControl.FilePath.UncPath))
            {
                return;
            }

            if (Common.IsFilePathValid(configFilePathControl.FilePath.UncPath))
            {
                CurrentInstance.ConfigFilePath = configFilePathControl.FilePath;
            }
        }        

        void SelectViewsFromDataModel()
        {
            CurrentInstance.Views = multiSelectDropDownButtonForKeys.SelectedItems;
        }

        /// <summary>
        /// Copies the view selection before validating, so the check sees what the user picked; a
        /// VirtualModelDeploymentException from here or from the base handler is shown in an error
        /// box instead of propagating.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                SelectViewsFromDataModel();

                if (!OkToProceed())
                {
                    return;
                }

                base.bitmapButtonOK_Click(sender, e);
            }
            catch (VirtualModelDeploymentException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private bool OkToProceed()
        {
            // Checks the views before the name, so only one message is shown at a time.
            if (CurrentInstance.Views.Count == 0)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.PleaseSelectAtLeastOneView.Text);
                return false;
            }

            // The check is made on the edited DeploymentName.
            if (string.IsNullOrWhiteSpace(CurrentInstance.DeploymentName))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.PleaseProvideADeploymentName.Text);
                return false;
            }

            return true;
        }

        void RefreshView()
        {
            // Mutes the TextChanged and FilePathChanged handlers while these values are written.
            _Refreshing = true;

            // The name box starts from DataModelName, which equals the initial DeploymentName.
            textBoxDeploymentName.Text = CurrentInstance.DataModelName;
            configFilePathControl.FilePath = new FilePath(CurrentInstance.ConfigFilePath);
            _Refreshing = false;
        }
    }
}
