/*
 * Editor for a dataflow item that only loads its XAML. All other behaviour comes from the markup
 * and BaseDataFlowItemEditorControlWPF.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for PortalTargetLayoutDetailsControlWPF.xaml
    /// </summary>
    public partial class PortalTargetLayoutDetailsControlWPF : BaseDataFlowItemEditorControlWPF
    {        
        public PortalTargetLayoutDetailsControlWPF()
        {
            InitializeComponent();
        }
    }
}
