/*
 * Base command that previews the flow item being edited in a wizard, using a copy of the open data
 * flow document, in the DataPreview dock window. Subclasses choose the kind of preview through
 * PreviewType. Perform returns without action unless a diagram document holding a DataflowDocument
 * is selected and the wizard is a flow wizard.
 */
namespace Selmerel.Transfer.Wizards
{
    using Selmerel.Core;
    using Selmerel.DataTransfer.Wizards;
    using static Selmerel.Localization.Localizable;
    using Selmerel.Transfer.Dataflow;
    using Selmerel.TransferControls;    
    using Selmerel.UserInterface;
    using Selmerel.Visualization;
    using System.Windows.Controls;
    using Selmerel.BaseControls.IDE;
    using Selmerel.IDE;
    using Selmerel.WindowsControlsWPF;
    using Selmerel.WindowsControls;
    using Selmerel.BaseControls;

    public abstract class WizardControlPreviewBaseCommand : WizardCommandBase
    {
        private readonly int _PageIndex;

        protected abstract DataPreviewType PreviewType { get; }

        public WizardControlPreviewBaseCommand()
        {
            Name = "PreviewActionItem";
            Descriptor = Localization.Localizable.Commands.FlowCommandPreviewBase;
        }

        public override bool Enabled => true;

        private DocumentWindowDiagramWpf SelectedDocument => IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf;

        protected void SetDocumentArchive(DataflowDocument document)
        {
            // Both values are read null-conditionally, so without a project controller the archive
            // and its path are set to null.
            document.Archive = JaldaLinContext.ProjectController?.GetProjectContext();
            document.ArchivePath = JaldaLinContext.ProjectController?.CurrentProjectPath;
        }

        private void PerformPreview()
        {
            if (SelectedDocument == null)
                return;

            if (!(SelectedDocument.CurrentInstance is DataflowDocument flowDocument))
                return;

            // Besides checking the type, this binds the wizard so the item being edited can be
            // read from it.
            if (!(Wizard as WizardControlFlowBaseWPF is { } wizard))
                return;

            var itemData = wizard.ItemData;

            // The actual document should not be changed, hence the clone.
            var tempFlowDocument = XmlConverter.CloneWithXmlSerialization(flowDocument, false);
            SetDocumentArchive(tempFlowDocument);

            // Visualization items are set to render their before state. The item is looked up by
            // name in the copy, so the copy must contain an action with the edited item's name.
            if (itemData is ISupportsVisualization)
            {
                ((ISupportsHTMLRendering)tempFlowDocument.Actions[itemData.Name].ItemData).previewType =
                    StatsPreviewType.Before;
            }

            // If the DataPreview window's inner control is missing, no preview runs and no window
            // is activated.
            if ((DataPreviewTabControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataPreview") is { } dataPreviewTabControlWpf)
            {
                dataPreviewTabControlWpf.PerformPreview(tempFlowDocument, itemData.Name, PreviewType);
                IdeManager.Instance.ActivateDockableWindow("DataPreview");
            }
        }


        protected override void Perform()
        {
            PerformPreview();
        }
    }
}
