/*
 * WPF view for workflow diagrams. It builds a DiagramDocumentModelWorkFlow over its view component
 * and subscribes to the undo manager of each new flow document, so that undo-redo stack changes
 * come back out as this view's own update event. Actions made from set-transformation templates
 * are marked as singletons. The context menu lists dataflow document-object commands ahead of the
 * base commands.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Selmerel.TransferControls.DiagramDescriptors;
using Northwoods.GoXam.Parts;

namespace Selmerel.TransferControls
{
    public class DiagramViewWorkflowWpf : DiagramViewFlowBaseWpf
    {
        /// <summary>
        /// The cast relies on DiagramDocument being the DiagramDocumentModelWorkFlow that
        /// OnCreateDiagramDocument creates.
        /// </summary>
        public DiagramViewWorkflowWpf()
        {
            ((DiagramDocumentModelWorkFlow)DiagramDocument).FlowDocumentReplaced += DiagramViewDataflow_FlowDocumentReplaced;
            DiagramDocument.DefaultView = this;
        }

        /// <summary>
        /// Green and red colours, brushes and 1-unit pens that are shared by every instance.
        /// </summary>
        public static readonly Color NormalFlowColor = Colors.Green;
        public static readonly Color ErrorFlowColor = Colors.Red;

        public static readonly SolidColorBrush NormalBrush = new SolidColorBrush(NormalFlowColor);
        public static readonly SolidColorBrush ErrorBrush = new SolidColorBrush(ErrorFlowColor);

        public static readonly Pen NormalPen = new Pen(NormalBrush, 1);
        public static readonly Pen ErrorPen = new Pen(ErrorBrush, 1);

        internal IDiagramFlowDocument WorkflowDocument => DiagramDocument;

        /// <summary>
        /// Runs each time the flow document is replaced and subscribes to the undo manager of the
        /// new document.
        /// </summary>
        private void DiagramViewDataflow_FlowDocumentReplaced(object sender, EventArgs e)
        {
            FlowDocument.UndoManager.UndoRedoStackChanged += UndoManager_UndoRedoStackChanged;
        }

        /// <summary>
        /// Passes undo-redo stack changes on to this view's listeners through
        /// RaiseUndoRedoUpdatedEvent.
        /// </summary>
        private void UndoManager_UndoRedoStackChanged(object sender, EventArgs e)
        {
            RaiseUndoRedoUpdatedEvent();
        }

        protected override void OnCreateDiagramDocument()
        {
            DiagramDocument = new DiagramDocumentModelWorkFlow(DiagramViewComponent);
        }

        /// <summary>
        /// Only SetTransformation templates change the action that the base creates; all other
        /// template types return it unchanged.
        /// </summary>
        protected override FlowDocumentItemAction CreateNewAction(IFlowActionTemplate actionTemplate)
        {
            var action= base.CreateNewAction(actionTemplate);
            if (actionTemplate.TemplateType == FlowActionTemplateType.SetTransformation)
                action.IsSingleton = true;
            return action;
        }

        /// <summary>
        /// The order decides the menu: document-object commands for the clicked point come first,
        /// then the base view's commands.
        /// </summary>
        protected override List<ICommand> GetContextSpecificCommands(Point docPoint)
        {
            var commands = new List<ICommand>();
            var toolBuilder = new DataflowToolbarBuilder();
            toolBuilder.AddDocumentObjectCommands(commands, docPoint);
            commands.AddRange(base.GetContextSpecificCommands(docPoint));

            return commands;
        }

        #region IHasDescriptor

        public override IDescriptor GetDescriptor()
        {
            return new DiagramViewWorkflowDescriptor( this );
        }

        /// <summary>
        /// Creates a new descriptor on each call and returns its full description.
        /// </summary>
        public string GetDescription()
        {
            return this.GetDescriptor().GetFullDescription();
        }

        #endregion

        protected override void OnLoad(object sender, RoutedEventArgs e)
        {
            base.OnLoad(sender, e);
        }
    }
}
