/*
 * Contract for a window with a subject area tab strip that tracks the current and default diagram
 * views, the diagram document and the current flow document. It also builds toolbars, creates
 * views and persisters, shows a popup menu and refreshes the diagram.
 */
using QuaneniaSoftware.Windows.Controls.Docking;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public interface IWindowWithSubjectAreas
    {
        AdvancedTabControl SubjectAreaTabstrip { get; }

        DiagramViewBaseWPF DiagramView { get; }

        DiagramViewFlowBaseWpf DefaultView { get; }

        IDiagramFlowDocument DiagramDocument { get; set; }

        FlowDocument CurrentInstance { get; set; }

        void BuildToolbar(DiagramViewBaseWPF view);

        /// <summary>
        /// Views can be created either from stored view info or from a plain name.
        /// </summary>
        DiagramViewFlowBaseWpf CreateDiagramView(FlowDiagramView viewInfo);

        DiagramViewFlowBaseWpf CreateDiagramView(string name);

        void ShowPopupMenu();

        void RefreshDiagram();

        FlowDiagramPersister CreateDiagramPersister();
    }
}
