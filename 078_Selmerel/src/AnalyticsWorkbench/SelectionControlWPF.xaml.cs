/*
 * Code-behind for the selection panel whose dataset and dependent-variable combos
 * ModelPropertiesControl fills. It implements the workbench layout contract and stores the card
 * details assigned to it.
 */
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.VisualizationDashboard;

namespace Selmerel.AnalyticsWorkbench
{
    public partial class SelectionControlWPF : BaseUserControlWPF, ISupportsWorkbenchLayout
    {
        public SelectionControlWPF()
        {
            InitializeComponent();
        }
        public void SetLayout(int width)
        {
            
        }

        public AnalyticsCardDetails CardDetails { get; set; }
    }
}
