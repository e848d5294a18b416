/*
 * Creates shared actions in the open project and opens their editor. Generate checks that a
 * project is open and picks a generator by SourceType. It configures the generator from the
 * SourceInformation, hands it to the project controller, and returns the new action's path
 * relative to the project. ShowConfigurationWizards edits a document's first action in a modal
 * dialog and reports whether OK closed it. ConvertFileType maps file types onto source types.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI
{
    public static class SharedSourceGenerationHelper
    {
        #region Common Actions

        /// <summary>
        /// Shared Action generation method
        /// </summary>
        /// <param name="information"></param>
        /// <param name="showWizard">show action editor if generation is successful</param>
        /// <param name="checkExisting">is true, check for existing shared action with the same name.</param>
        /// <param name="refreshBrowser">refresh project explorer after adding new shared action</param>
        public static string Generate(SourceInformation information, bool showWizard = false, bool checkExisting = true, bool refreshBrowser = true)
        {
            string projectPath = JaldaLinContext.ProjectController.CurrentProjectPath;

            // With no open project it shows an error and returns an empty string rather than
            // throwing.
            if (projectPath == null)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.AddASharedActionOpenAProject.Text);
                return string.Empty;
            }

            IGenerateSharedAction generator = Create(information.SourceType);

            generator.Configure(information);
            var actionPath = IdeManager.Instance.ProjectController.AddNewSharedSource(generator, showWizard, checkExisting, refreshBrowser);
            // The stored path is returned relative to the project folder.
            return actionPath.GetFormattedRelativePath(projectPath);
        }

        private static IGenerateSharedAction Create(SourceType sourceType)
        {
            // Any source type without a case here, such as SourceType.Shared, throws a
            // TransferException.
            return sourceType switch
            {
                SourceType.ReportModel => new ReportSource(),
                SourceType.Delimited => new DelimitedSource(),
                SourceType.Excel => new ExcelSource(),
                SourceType.Database => new DatabaseSource(),
                SourceType.Connection => new DatabaseConnection(),
                SourceType.Dataprep => new DataprepSource(),
                SourceType.XML => new XmlSource(),
                SourceType.SharedWebConnection => new SharedWebConnection(),
                SourceType.Lookup => new LookupSource(),
                SourceType.SharedVMConnection => new SharedVMConnection(),
                _ => throw new TransferException(Localizable.Messages.SourceNotSupported.Text)
            };
        }
        #endregion

        #region Configuration Wizard

        /// <summary>
        /// Shows the ActionEditorFormWPF for the first action of the flow document
        /// </summary>
        /// <param name="flowDocument">The flow document to show the wizard for</param>
        public static bool ShowConfigurationWizards(FlowDocument flowDocument)
        {
            // Only the first action is edited; its template image also supplies the window icon.
            var action = flowDocument.Actions.FirstOrDefault();

            var editorForm = new ActionEditorFormWPF(new DiagramViewDataflowWpf { FlowDocument = flowDocument })
            {
                Icon = IconManager.MakeIcon((System.Windows.Media.ImageSource)action.ActionTemplate.Image, 16),
                TaskItem = action,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            // OK writes the edited item back into the document, then sets DialogResult to true so
            // the method returns true.
            editorForm.OKClicked += (a, b) =>
                {
                    action = editorForm.TaskItem;
                    flowDocument.Update(editorForm.TaskItem);
                    IdeManager.Instance?.Form.Focus();
                    editorForm.DialogResult = true;
                    editorForm.Close();
                };

            // Cancel closes without setting DialogResult, so the result stays null and the method
            // returns false.
            editorForm.CancelClicked += (a, b) =>
                {
                    IdeManager.Instance?.Form.Focus();
                    editorForm.Close();
                };

            editorForm.ShowDialog();

            // Null, from Cancel or any other way of closing the window, becomes false.
            return editorForm.DialogResult.GetValueOrDefault();
        }
        #endregion

        public static SourceType ConvertFileType(this FileType fileTypes)
        {
            // Several Excel variants collapse to Excel, ChunkedJson to Delimited, and Json to XML;
            // any unlisted file type throws ArgumentOutOfRangeException.
            return fileTypes switch
            {
                FileType.Report => SourceType.ReportModel,
                FileType.Xlsx or FileType.Xls or FileType.ExcelR2 or FileType.ExcelRNoHeader => SourceType.Excel,
                FileType.ChunkedJson or FileType.Delimited => SourceType.Delimited,
                FileType.Dp => SourceType.Dataprep,
                FileType.Layout or FileType.LayoutXsd or FileType.Json => SourceType.XML,
                FileType.Shared => SourceType.Shared,
                _ => throw new ArgumentOutOfRangeException(nameof(fileTypes), fileTypes, null)
            };
        }
    }
}
