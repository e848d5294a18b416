/*
 * Opens the lineage graph for the selected action. An already open lineage document window is
 * reused if one exists; otherwise a new one is created. The window gets the lineage manager's
 * graph and an item path, and the impact browser gets the same path. A project must be open. A
 * NotReadyException also brings up the LineageBuilder window. PopupEnabled returns false, so
 * Enabled is false as well.
 */
using System;
using System.Linq;

using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;

using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FlowCommandShowActionLineage:FlowCommandBase
    {
        public FlowCommandShowActionLineage()
        {
            Descriptor = Localizable.Commands.FlowCommandShowActionLineage;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Lineage16);
        }


        /// <summary>
        /// A project counts as open when the data viewer's current project name is not null or
        /// whitespace.
        /// </summary>
        protected bool IsProjectOpen
        {
            get
            {
                return !string.IsNullOrWhiteSpace(JaldaLinContext.Client.DataViewer.CurrentlyOpenProject);
            }
        }

        public override bool Enabled
        {
            get
            {
                // PopupEnabled below returns false, so this is false too.
                return base.Enabled && PopupEnabled;
            }
        }

        public override bool PopupEnabled
        {
            get
            {
                return false;
            }
        }

        protected override void Perform()
        {
            try
            {
                var actionName = SelectedAction.Name;

                var selectedObjectPathElements = new[] { actionName };

                // The array is one longer than the action path, and slot 0 stays null.
                var objectPathElements = new string[selectedObjectPathElements.Length + 1];

                // Example: action Orders gives [null, Orders]; string.Join renders null as empty,
                // so the path is STR_Separator followed by Orders.
                Array.Copy(selectedObjectPathElements, 0, objectPathElements, 1, selectedObjectPathElements.Length);

                // Checked before any window is looked up or created, so no lineage window opens
                // without a project.
                if (!IsProjectOpen)
                {
                    InfoBoxWPF.ShowMessage(Localizable.Messages.CannotDisplayLineageGraphWhenAProjectIsNotOpen.Text);
                    return;
                }

                var graph = LineageManager.Instance.GetGraph();
                var lineageWindow = GetOpenLineageWindow();

                if (lineageWindow != null)
                    lineageWindow.Activate();
                else
                    lineageWindow = (DocumentWindowLineageWpf)(IdeManager.Instance.CreateDocument("DocumentWindowLineageWpf", true));

                lineageWindow.LineageGraph = graph;
                lineageWindow.ItemPath = string.Join(LineageGraph.STR_Separator, objectPathElements);

                LineageImpactBrowserControlWPF.ShowLineage(string.Join(LineageGraph.STR_Separator, objectPathElements));
            }
            catch (TransferException tx)
            {
                InfoBoxWPF.ShowError(tx);

                // Not-ready errors also surface the LineageBuilder window.
                if (tx is NotReadyException)
                    IdeManager.Instance.ActivateDockableWindow(DockWindows.LineageBuilder);
            }
        }

        /// <summary>
        /// Returns the first lineage window in DockManagerDocumentWindows order, or null when none
        /// is open.
        /// </summary>
        private DocumentWindowLineageWpf GetOpenLineageWindow()
        {
            foreach (var window in IdeManager.Instance.DockManagerDocumentWindows)
            {
                if (window is DocumentWindowLineageWpf lineageWindow)
                    return lineageWindow;
            }

            return null;
        }
    }
}
