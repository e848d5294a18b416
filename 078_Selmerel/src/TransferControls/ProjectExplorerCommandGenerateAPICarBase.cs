/*
 * Builds an archive from one or more API flow files chosen by a subclass, and verifies the flows
 * before building. Perform calls Initialize on the invoking thread. Initialize asks the subclass
 * for paths, creates the verifier, reads the current project path and prompts for the archive
 * file. A blank path stops there. The rest runs in BuildCar on a pool thread: it activates and
 * clears the "Archive Builder" output category, verifies the flows, builds only when no forged
 * flow was found, then posts a notification. Progress messages pass through the _Progress delegate
 * to WriteOutput, which writes them to that category.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    abstract class ProjectExplorerCommandGenerateAPICarBase : ProjectExplorerFileCommandBase
    {
        /// <summary>
        /// Subclasses supply the flow paths. The same array goes to the verifier, the archive
        /// builder and the verification window helper, which receives whether it holds more than
        /// one path.
        /// </summary>
        protected abstract string[] GetAPIFilePaths();
        public ProjectExplorerCommandGenerateAPICarBase()
        {
            var image = IconManager.GetImage(Localizable.Images.BuildArchive);
            MenuImage = image;
            ToolbarImage = image;
            _Category = "Archive Builder";
            _OutputWindow = IdeManager.Instance.OutputWindow;
            // This is the only place _Progress gets a handler, because the field is private and
            // readonly, so every RaiseProgressEvent call ends up in the output window.
            _Progress += WriteOutput;
        }
        
        protected override void Perform()
        {
            try
            {
                // Initialize runs before Task.Run, so the subclass path lookup and the save-file
                // prompt happen on the thread that invoked the command.
                Initialize();
                if(ArchivePathEmpty)
                {
                    return;
                }
                
                // The task is not awaited. Errors inside BuildCar are caught and shown there, so
                // this catch only sees failures from Initialize, such as the folder subclass
                // throwing when it finds no API flows.
                Task.Run(() => BuildCar());
            }
            catch(Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private string[] _Filepaths;
        private string _ProjectPath;
        private string _ArchivePath;
        private BulkAPIFlowVerifier _Verifier;
        private readonly string _Category;
        private readonly IOutputWindow _OutputWindow;
        private readonly EventHandler<ProgressEventArgs> _Progress;

        /// <summary>
        /// A null, empty or whitespace-only path from GetFileToWrite ends Perform before any build
        /// work.
        /// </summary>
        private bool ArchivePathEmpty => string.IsNullOrWhiteSpace(_ArchivePath);

        private void Initialize()
        {
            _Filepaths = GetAPIFilePaths();
            _Verifier = new BulkAPIFlowVerifier(_Filepaths, false);
            _ProjectPath = JaldaLinContext.ProjectController.CurrentProjectPath;
            _ArchivePath = GetFileToWrite(Strings.LorlaviaArchiveFile, FileType.Car, "CarFile");
        }

        /// <summary>
        /// The order matters: VerifyFlows sets HasForgedFlow, and both StartCarBuilding and the
        /// notification message read it afterwards.
        /// </summary>
        private void BuildCar()
        {
            try
            {
                SetupOutputWindow();
                VerifyFlows();
                StartCarBuilding();
                Notify();
            }
            catch(Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void StartCarBuilding()
        {
            // Skips the build when verification found a forged flow; HandleVerificationResult has
            // already written the abort message.
            if(_Verifier.HasForgedFlow)
            {
                return;
            }
            
            LorlaviaArchive.BuildSelectedFiles(_ProjectPath, _ArchivePath, _Filepaths, false, WriteOutput);
        }

        private void VerifyFlows()
        {
            RaiseProgressEvent(Messages.VerifyingAPIFlowsForArchiveGeneration.Text);
            _Verifier.VerifyAPIFlows();
            HandleVerificationResult();
        }

        private void HandleVerificationResult()
        {
            if(!_Verifier.HasForgedFlow)
            {
                return;
            }
            
            var message = string.Format(Messages.P0FlowHasErrorsArchiveGenerationAborted.Text, _Verifier.ForgedFlowPath);
            RaiseProgressEvent(message);
            PopulateVerifyTab();
        }

        private string GetNotificationMessage()
        {
            if(_Verifier.HasForgedFlow)
            {
                return Messages.APIArchiveBuildFailed.Text;
            }
            return Messages.ArchiveBuildCompletedSuccessfully.Text;
        }

        private void SetupOutputWindow()
        {
            _OutputWindow.MakeActive(_Category);
            // Clearing after MakeActive leaves only this run's messages in the category.
            _OutputWindow.Clear(_Category);
        }

        private void Notify()
        {
            Notifier.Instance.Notify(GetNotificationMessage(), Strings.ArchiveBuild);
        }

        private void PopulateVerifyTab()
        {
            // Populate Validate output window to show all invalid documents
            new ApiFlowVerificationWindowHelper(_Verifier.ForgedFlowPath, _Verifier.Verifer).SetVerficationWindow(_Filepaths.Length > 1);
            // This last message is raised with isComplete set to true.
            RaiseProgressEvent(string.Format(Strings.OpenVerificationTabOutputWindow, "Open Verify Tab"), true);
        }

        private void RaiseProgressEvent(string message, bool isComplete = false)
        {
            _Progress?.Invoke(this, new ProgressEventArgs(message, isComplete));
        }

        private void WriteOutput(object sender, ProgressEventArgs args)
        {
            _OutputWindow.Add(_Category, args.Message, args.Severity);
        }

        /// <summary>
        /// Self-contained static form of the same pipeline, using local functions for output and
        /// notification; it raises no verifying message and does not populate the verify tab.
        /// </summary>
        private static void BuildCar(string[] filepaths, string projectPath, string carFilePath)
        {
            // Verify API flow and build CAR file
            var verifier = new BulkAPIFlowVerifier(filepaths, false);
            try
            {
                
                // SetupOutputWindow assigns outputWindow, so it must be called before WriteOutput
                // is handed to the builder.
                IOutputWindow outputWindow;
                // Setup output window
                void WriteOutput(object sender, ProgressEventArgs args)
                {
                    outputWindow.Add("Archive Builder", args.Message, args.Severity);
                }
                
                void SetupOutputWindow()
                {
                    outputWindow = IdeManager.Instance.OutputWindow;
                    outputWindow.MakeActive("Archive Builder");
                    outputWindow.Clear("Archive Builder");
                }
                
                SetupOutputWindow();
                verifier.VerifyAPIFlows();
                
                // Halt CAR building if a forged flow is found in selected API flows
                if(!verifier.HasForgedFlow)
                {
                    LorlaviaArchive.BuildSelectedFiles(projectPath, carFilePath, filepaths, false, WriteOutput);
                }
                
                // Notify User
                string getNotificationMessage()
                {
                    return verifier.HasForgedFlow ? Messages.APIArchiveBuildFailed.Text : Messages.ArchiveBuildCompletedSuccessfully.Text;
                }

                Notifier.Instance.Notify(getNotificationMessage(), Strings.ArchiveBuild);
            }
            catch(Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
