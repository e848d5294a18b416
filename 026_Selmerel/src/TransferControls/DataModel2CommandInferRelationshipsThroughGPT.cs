/*
 * Runs AI-based relationship inference for the current data-model document through a progress
 * form, waits for it to finish, and then redraws the diagram. Virtual documents are skipped, and
 * any exception, including one raised by the awaited form, is shown in an error box.
 */
using System;
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Selmerel.TransferFlowUI;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class DataModel2CommandInferRelationshipsThroughGPT : DataModel2CommandBase
    {
        public DataModel2CommandInferRelationshipsThroughGPT()
        {
            // Builds a new LocalizableCommand that copies only the menu text and tooltip from the
            // AI inference descriptor.
            this.Descriptor = new LocalizableCommand { MenuItemText = Localizable.Commands.DataModelCommandInferRelationshipsFromAI.MenuItemText, TooltipText = Localizable.Commands.DataModelCommandInferRelationshipsFromAI.TooltipText };
            var image = IconManager.GetImage(Localizable.Images.InferRelationshipsWithAI);
            MenuImage = image;
            ToolbarImage = image;
            ShortcutKeys.Add(Selmerel.Core.AKeys.L | Selmerel.Core.AKeys.Alt | Selmerel.Core.AKeys.Shift);
            IsAsync = true;
        }

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            try
            {
                if (Document is DataModelDocumentVirtual)
                    return;

                // Hard cast: a FlowDocument that is not a DataModelDocument throws
                // InvalidCastException, which the catch reports.
                var aiForm = new FormAIProgressBarWPF((DataModelDocument)DataModelView.DataModelDiagramDocument.FlowDocument);
                // CancellationToken.None means this call cannot cancel the run, and the refresh
                // below waits until Start completes.
                await aiForm.Start(CancellationToken.None);

                DataModelView.DiagramDocument.RefreshDiagram(false);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }

}
