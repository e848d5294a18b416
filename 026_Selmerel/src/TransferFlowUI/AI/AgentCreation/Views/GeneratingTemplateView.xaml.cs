/*
 * Code-behind for the view shown while a template is generated; it only loads its XAML and adds no
 * behavior.
 */
using System.Windows;
using System.Windows.Threading;
using Selmerel.BaseControls;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Views;

public partial class GeneratingTemplateView : BaseUserControlWPF
{
    public GeneratingTemplateView()
    {
        InitializeComponent();
    }
}
