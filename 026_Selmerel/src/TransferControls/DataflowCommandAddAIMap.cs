/*
 * A checkable command that turns AI mapping on or off for the selected dataflow or workflow
 * diagram. It refuses to act when the user is not logged in.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;

namespace Selmerel.TransferControls
{
    public class DataflowCommandAddAIMap : DataFlowCommandBase
    {
        public DataflowCommandAddAIMap()
        {
            Descriptor = Localizable.Commands.FlowCommandEnableAIMap;
            var image = IconManager.GetImage(Localizable.Images.AiAutoMapper);
            ImageSource menuImage = image;
            MenuImage = image;
            ToolbarImage = menuImage;
            IsCheckable = true;
        }

        private DiagramViewFlowBaseWpf Diagram
        {
            get
            {
                return GetDiagram();
            }
        }

        /// <summary>
        /// Tries the dataflow view first, then the workflow view. Any other view, or a window that
        /// is not a diagram, gives null.
        /// </summary>
        private DiagramViewFlowBaseWpf GetDiagram()
        {
            var documentWindow = IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf;

            var dataflow = documentWindow?.DiagramView as DiagramViewDataflowWpf;
            if (dataflow != null) return dataflow;
            var workflow = documentWindow?.DiagramView as DiagramViewWorkflowWpf;
            if (workflow != null) return workflow;
            return
                null;
        }

        public override bool Checked
        {
            get
            {
                // Compared with true so that a missing diagram reads as unchecked.
                return Diagram?.AIMappingEnabled == true;
            }
        }

        /// <summary>
        /// Performs the main task of the command
        /// </summary>
        protected override void Perform()
        {
            // The login check comes first, so a logged-out user only sees the message and the
            // mapping state stays unchanged.
            if (!JaldaLinContext.IsUserLoggedIn)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
                return;
            }
            // Diagram is read twice here, and each read looks up the selected document again.
            Diagram.AIMappingEnabled = !Diagram.AIMappingEnabled;
        }
    }
}
