/*
 * WPF control that only builds its XAML layout and exposes the layout's ToolBarDiagram toolbar as
 * SelmerelToolBar for hosts that need it.
 */
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.TransferFlowUI
{
    public partial class LineageGraphControllerWpf : BaseControl_WPF
    {

        #region Constructors

        public LineageGraphControllerWpf()
        {
            InitializeComponent();
        }

        #endregion


        #region Implementation of ISelmerelControlWpf

        public ISelmerelToolBar SelmerelToolBar => ToolBarDiagram;

        #endregion
    }
}
