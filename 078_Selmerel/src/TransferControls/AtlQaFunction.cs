using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selmerel.BaseControls.Progress;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Context-menu command that runs a named quality repair over every data-prep file in the
    /// selected project folder, on a background thread.
    /// </summary>
    internal class AtlQaFunction : ProjectExplorerFolderCommandBase
    {
        private readonly FormShowProgressTextWPF _ProgressForm;
        private string AtlQaMethodName { get; }

        /// <summary>
        /// The method name doubles as the menu text, so each named repair shows as its own menu
        /// entry.
        /// </summary>
        public AtlQaFunction(string methodName)
        {
            _ProgressForm = new FormShowProgressTextWPF() { Title = "Repairing Datapreps" };
            AtlQaMethodName = methodName;
            Descriptor = new LocalizableCommand { MenuItemText = methodName };
            MenuImage = IconManager.GetImage(Images.DataprepEditParameter);
            ToolbarImage = MenuImage;
        }

        /// <summary>
        /// Without a method name, AtlQaMethodName stays null and the menu text comes from localized
        /// strings.
        /// </summary>
        public AtlQaFunction()
        {
            _ProgressForm = new FormShowProgressTextWPF() { Title = "Repairing Datapreps" };
            Descriptor = new LocalizableCommand { MenuItemText = Strings.Dataprep12 };
            MenuImage = IconManager.GetImage(Images.DataprepEditParameter);
            ToolbarImage = MenuImage;
        }

        private IOutputWindow OutputWindow => IdeManager.Instance.OutputWindow;

        public override bool Enabled => Controller.Project != null;

        private string ProjectName => FilePath.GetFileNameWithoutExtension(JaldaLinContext.Client.ProjectController.CurrentProjectPath);
        
        /// <summary>
        /// Null when the selected tree node is not a folder; GetFilePaths then receives null.
        /// </summary>
        private ProjectItemFolder SelectedFolder => ProjectTree.SelectedNode is FolderNodeWPF folderNode ? folderNode.ItemFolder : null;

        protected override void Perform()
        {
            try
            {
                // Filtering is lazy, so the file list is only enumerated when the worker thread
                // runs.
                var filepaths = Controller.Project.GetFilePaths(SelectedFolder).Where(file => file.GetFileType() == FileType.Dp);

                // The output pane is keyed by project name; it is activated and cleared on the UI
                // thread before the worker starts writing to it.
                OutputWindow.MakeActive(ProjectName);
                OutputWindow.Clear(ProjectName);
                OutputWindow.ChangeOutputType(ProjectName);
                // The repair runs off the UI thread; errors inside it are reported in
                // RunAtlQaFunction, not by this catch.
                var thread = new Thread(() =>
                {
                    RunAtlQaFunction(filepaths, AtlQaMethodName);
                });
                thread.Start();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(ProjectName, exception.Message);
            }
        }

        /// <summary>
        /// Runs on the worker thread, so failures go to the output pane rather than to a dialog.
        /// </summary>
        private void RunAtlQaFunction(IEnumerable<string> filePaths, string methodName)
        {
            try
            {
                var qaFunction = new AtlQaFunctions(filePaths, methodName);
                qaFunction.StartTask();
            }
            catch (Exception ex)
            {
                OutputWindow.Add(ProjectName, ex.Message, TraceSeverity.Error);
            }
        }
    }
}
