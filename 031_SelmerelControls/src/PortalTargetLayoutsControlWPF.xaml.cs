/*
 * Dataflow item editor whose code-behind only loads its XAML. Everything else is inherited from
 * BaseDataFlowItemEditorControlWPF or defined in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for PortalTargetLayoutsControlWPF.xaml
    /// </summary>
    public partial class PortalTargetLayoutsControlWPF : BaseDataFlowItemEditorControlWPF
    {

        public PortalTargetLayoutsControlWPF()
        {
            InitializeComponent();            
        }    
    }
}
