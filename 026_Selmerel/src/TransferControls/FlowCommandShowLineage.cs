/*
 * Shows lineage for the tree node the command was built with. The popup needs an open project and
 * a document that is not a DataModelDocumentVirtual. The item path joins three parts with the
 * lineage separator: the document name plus .Root, the first segment of the node's ObjectPath, and
 * what StripFirstNode returns. The impact browser gets the same path. A NotReadyException also
 * brings up the LineageBuilder window.
 */
using System;
using System.Linq;

using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class FlowCommandShowLineage : FlowCommandTreeNodeBase
    {
        public FlowCommandShowLineage(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
        {
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Lineage16);
            Descriptor = Localizable.Commands.FlowCommandShowLineage;

            FlowTreeNode = flowTreeNode;
        }

        public override bool PopupEnabled
        {
            get
            {
                return base.PopupEnabled && IsProjectOpen && !(Document is DataModelDocumentVirtual);
            }
        }

        protected bool IsProjectOpen
        {
            get
            {
                return !string.IsNullOrWhiteSpace(JaldaLinContext.Client.DataViewer.CurrentlyOpenProject);
            }
        }

        protected override void Perform()
        {
            try
            {
                var lineageWindow = GetOpenLineageWindow();

                if (lineageWindow != null)
                    lineageWindow.Activate();
                else
                    lineageWindow = (DocumentWindowLineageWpf)(IdeManager.Instance.CreateDocument("DocumentWindowLineageWpf", true));

                // This check comes after a lineage window has been activated or created, so a
                // window can open even when the no-project message is shown.
                if (!IsProjectOpen)
                {
                    InfoBoxWPF.ShowMessage(Localizable.Messages.CannotDisplayLineageGraphWhenAProjectIsNotOpen.Text);
                    return;
                }

                lineageWindow.LineageGraph = LineageManager.Instance.GetGraph();

                // Example: document Flow1 and ObjectPath Orders.Customer give the parts
                // Flow1.Root, Orders, and the StripFirstNode result of Orders.Customer.
                var objectPathElements = ObjectPath.Split('.');
                var str1 = Document.Name + ".Root";
                var str2 = ObjectPath.StripFirstNode('.');
                lineageWindow.ItemPath = string.Join(LineageGraph.STR_Separator, str1, objectPathElements[0], str2);

                LineageImpactBrowserControlWPF.ShowLineage(string.Join(LineageGraph.STR_Separator, str1, objectPathElements[0], str2));
            }
            catch (TransferException tx)
            {
                InfoBoxWPF.ShowError(tx);

                if (tx is NotReadyException)
                    IdeManager.Instance.ActivateDockableWindow(DockWindows.LineageBuilder);
            }
        }

        private DocumentWindowLineageWpf GetOpenLineageWindow()
        {
            // Returns the first open lineage window, or null.
            return IdeManager.Instance.DockManagerDocumentWindows.OfType<DocumentWindowLineageWpf>()
                .Select(window => window).FirstOrDefault();
        }
    }
}
