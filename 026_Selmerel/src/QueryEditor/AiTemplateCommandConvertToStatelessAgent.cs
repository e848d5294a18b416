/*
 * Converts the AI template in the selected editor window into a data unification flow file. It
 * saves that file next to the template, adds it to the open project and opens it in the IDE.
 * PerformAsync does all its work synchronously and returns a completed task. It requires an open
 * project, builds the flow with StatelessAiFlowBuilder, and names the new file after the window's
 * file name, or after the window text when there is no file name. Every failure, including a
 * missing project, is shown in an error box.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.TransferFlowUI.AI;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class AiTemplateCommandConvertToStatelessAgent : WizardCommandBase
    {
        public AiTemplateCommandConvertToStatelessAgent()
        {
            Category = "AiTemplate";
            Name = "ConvertAiTemplateToStatelessAgent";
            Descriptor = Localizable.Commands.AiTemplateCommandConvertToAiAgentFlow;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.consolidate);
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
                // Only a loaded DocumentWindowAiTemplate enables the command. No server connection
                // is needed.
                return IdeManager.Instance.SelectedDocument is DocumentWindowAiTemplate && !IdeManager.Instance.SelectedDocument.IsLoading;
            }
        }

        /// <summary>
        /// Casts on every access, so it always reflects whichever document is selected at that
        /// moment.
        /// </summary>
        private DocumentWindowAiTemplate DocumentWindow => (DocumentWindowAiTemplate)IdeManager.Instance.SelectedDocument;

        protected override Task PerformAsync()
        {
            try
            {
                // This exception is caught below and shown to the user like any other error.
                if (string.IsNullOrEmpty(IdeManager.Instance.ProjectController.CurrentProjectPath))
                {
                    throw new Exception("Project must be opened to convert AiTemplate to Stateless Agent.");
                }

                // The property is null only when no document is selected, because casting null
                // yields null.
                if (DocumentWindow == null)
                {
                    return Task.CompletedTask;
                }

                var window = (DocumentWindowAiTemplate)IdeManager.Instance.SelectedDocument;
                string text = window.FileName;

                if (string.IsNullOrEmpty(text))
                {
                    text = window.Text;
                }

                // The builder takes the template, and Build runs before its FlowDocument is saved.
                var flow = new StatelessAiFlowBuilder(DocumentWindow.AiTemplateDocument.Template);
                flow.Build();

                // The new file goes into the directory of the template document's Name. It keeps
                // the window's base name with the data unification flow extension, so a window
                // file Orders.tpl becomes Orders plus that extension.
                var projectDirectory = FilePath.GetDirectoryName(DocumentWindow.AiTemplateDocument.Name, true);
                var fileName = FilePath.GetFileNameWithoutExtension(text) + FileTypesExtensionMethods.GetExtention(FileType.DataUnificationFlow);
                var newFilePath = FilePath.Combine(projectDirectory, fileName);
                flow.FlowDocument.Save(newFilePath);

                // The path between the template directory and the project directory is passed to
                // AddExisting, together with the new file.
                var relativePath = FilePath.GetRelativePath(
                                        projectDirectory,
                                        FilePath.GetDirectoryName(IdeManager.Instance.ProjectController.CurrentProjectPath, true));
                IdeManager.Instance.ProjectController.AddExisting(
                                        string.Empty,
                                        relativePath,
                                        [newFilePath],
                                        true);

                // The saved flow is opened as a document, so the user lands on the result.
                IdeManager.Instance.CreateFileDocumentAndOpen(newFilePath);
            }
            catch (Exception ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }

            return Task.CompletedTask;
        }
    }
}
