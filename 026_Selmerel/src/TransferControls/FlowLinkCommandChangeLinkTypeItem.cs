/*
 * A checkable menu command that sets the selected flow link to one link type. It shows as checked
 * when the selected connector already has that type, and ConditionalTrue counts as Normal. Perform
 * builds a new connector with the same ends and reports it to the document model. It then puts the
 * connector on the link control, refreshes it and clears the selection.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	class FlowLinkCommandChangeLinkTypeItem : LinkCommandBase
	{
		public FlowLinkCommandChangeLinkTypeItem()
            : base()
        {
            Descriptor = new LocalizableCommand
            {
                MenuItemText = string.Empty
            };
            IsCheckable = true;
        }

        public FlowLinkCommandChangeLinkTypeItem(FlowDocumentLinkType linkType)
        {
            IsCheckable = true;
            // Menu text comes from the enum value's description.
            LinkType = linkType;
            Descriptor = new LocalizableCommand
            {
                MenuItemText = EnumProcessor.GetDescription(typeof(FlowDocumentLinkType), linkType)
            };
        }

        public override bool Enabled => base.Enabled && SelectedConnector != null;

        public override bool PopupEnabled => base.PopupEnabled && Enabled;
        private FlowDocumentLinkType LinkType { get; }
        /// <summary>
        /// Example: a connector of type ConditionalTrue shows the Normal item as checked.
        /// SelectedConnector is dereferenced, so a link must be selected.
        /// </summary>
        public override bool Checked =>
            LinkType == SelectedConnector.LinkType ||
            (SelectedConnector.LinkType == FlowDocumentLinkType.ConditionalTrue && LinkType == FlowDocumentLinkType.Normal);

        protected override void Perform()
        {
            var linkType = LinkType;
            var selection = DiagramView.Selection;
            // When the only selection is a normal link whose start node sits in a decision node
            // control, choosing Normal stores ConditionalTrue instead.
            if (selection?.Count == 1 &&
                ((selection.Primary as NormalFlowLinkControl)?.FromNode as WorkflowDecisionNodeHeader).FindVisualParent<BaseNodeControl>() is WorkflowDecisionNodeControl &&
                LinkType == FlowDocumentLinkType.Normal)
            {
                linkType = FlowDocumentLinkType.ConditionalTrue;
            }

            // A new link object replaces the old one rather than changing it, and the document
            // model is told of the change first.
            var flowLink = new FlowDocumentItemLink(SelectedConnector.Start, SelectedConnector.End, linkType);
            ((DiagramDocumentFlowModel)DiagramView.DiagramDocument).RaiseLinkChanged(flowLink);

            SelectedLink.Connector = flowLink;            
            SelectedLink.Refresh();

            DiagramView.Selection.Clear();
        }
    }
}
