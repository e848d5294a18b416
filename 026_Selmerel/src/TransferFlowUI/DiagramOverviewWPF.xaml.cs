/*
 * Keeps an overview control pointed at the diagram of whichever document the IDE has selected. The
 * constructor subscribes to the IDE manager's selection event. The handler resolves the selected
 * document to its diagram and passes it to the write-only ObservedDiagram property, which then
 * updates the overview. Selecting any document that is not a WPF diagram window clears the
 * overview to null.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using Northwoods.GoXam;
using Northwoods.GoXam.Model;
using Northwoods.GoXam.Tool;
using Northwoods.GoXam.Layout;
using Selmerel.TransferControls;
using Diagram = Northwoods.GoXam.Diagram;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Interaction logic for DiagramOverviewWPF.xaml
    /// </summary>
    public partial class DiagramOverviewWPF : UserControl
    {
        public bool AllowLink { get; set; }

        public DiagramOverviewWPF()
        {
            InitializeComponent();
            IdeManager.Instance.SelectedDocumentChanged += Instance_SelectedDocumentChanged;
                        
        }

        // This property simply assigns a Diagram as the Overview.Observed.
        public Northwoods.GoXam.Diagram ObservedDiagram
        {
            set
            {
                // Assigns only when the diagram actually changes, so reselecting the same document
                // leaves the overview's Observed untouched.
                if (myOverview.Observed != value)
                {
                    myOverview.Observed = value;
                }
            }
        }

        private void Instance_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            if(IdeManager.Instance.SelectedDocument is DocumentWindowDiagramWpf)
            {
                var _diagramView = (IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf)?.DiagramView;            
                // Each null-conditional step yields null if the view is missing or is not a
                // DiagramControl, so such a document also clears the overview.
                ObservedDiagram = (_diagramView?.GetComponentView() as DiagramControl)?.myDiagram;
            }
            else
            {
                ObservedDiagram = null;
            }
           
        }
    }
}
