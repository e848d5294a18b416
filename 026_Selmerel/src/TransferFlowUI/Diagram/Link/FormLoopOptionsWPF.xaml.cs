/*
 * OK/Cancel dialog that hosts the loop option control, exposes its LoopOptions directly and
 * collapses the extra custom button once loaded.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI.Diagram.Link;

/// <summary>
/// Interaction logic for FormLoopOptionsWPF.xaml
/// </summary>
public partial class FormLoopOptionsWPF : OKCancelDialogFormWPF
{
    public WorkflowLoopOptions? LoopOptions
    {
        get => loopOptionControlWpf.LoopOptions;
        set => loopOptionControlWpf.LoopOptions = value;
    }

    public FormLoopOptionsWPF()
    {
        InitializeComponent();

        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ShowCustomButton = Visibility.Collapsed;
    }
}
