/*
 * Hides the embedded query editor's toolbar and result panel, then sends clicks on the result grid
 * toolbar and the editor toolbar, and mouse presses on the result panel, to one handler. That
 * handler shows a localized error box when the project controller returns no project context. It
 * also shows the error when the selected document's file path is not reported as belonging to the
 * current project. The control also subscribes to the IDE's selected-document event.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Windows;

namespace Selmerel.TransferFlowUI.Atl
{
    /// <summary>
    /// Interaction logic for AtlDocumentControlWPF.xaml
    /// </summary>
    public partial class AtlDocumentControlWPF
    {
        public AtlDocumentControlWPF()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it uses named XAML elements, which are only
            // created there.
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            HideEditorElements();
            SetEventsToControls();
        }

        private void HideEditorElements()
        {
            AtlQueryControl.EditorToolbar.Visibility = Visibility.Collapsed;
            AtlQueryControl.ResultPanel.Visibility = Visibility.Collapsed;
        }

        private void SetEventsToControls()
        {
            IdeManager.Instance.SelectedDocumentChanged += Instance_SelectedDocumentChanged;
            SetEventsForErrorInfoBox();

            void SetEventsForErrorInfoBox()
            {
                // All three sources share OnClick, so the same project check runs whichever
                // toolbar or panel is used.
                AtlResultGridControl.atlGridToolbar.Click += OnClick;
                AtlQueryControl.EditorToolbar.Click += OnClick;
                AtlQueryControl.ResultPanel.MouseDown += OnClick;
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            var projectController = JaldaLinContext.ProjectController;
            var projectContext = projectController.GetProjectContext();

            if (projectContext is null)
            {
                DisplayErrorMessage();
                return;
            }

            ValidatePresenceOfCurrentDocumentInOpenedProject();

            void ValidatePresenceOfCurrentDocumentInOpenedProject()
            {
                // The selected document must be a DocumentWindowDataprepWPF, otherwise this cast
                // throws InvalidCastException.
                var currentDocument = (DocumentWindowDataprepWPF)IdeManager.Instance.SelectedDocument;
                // Comparing with true makes a null provider count as "not in project", so a
                // missing provider also shows the error.
                if (projectContext.AtlSharedItemsProvider?.IsFileInCurrentProject(currentDocument.FilePath) != true)
                {
                    DisplayErrorMessage();
                }
            }

            void DisplayErrorMessage()
            {                
                InfoBoxWPF.ShowError(Localization.Localizable.Messages.WorkWithDataprepScripts.Text);
            }
        }

        private void Instance_SelectedDocumentChanged(object sender,
            DocumentWindowsEventArgs e)
        {
        }
    }
}
