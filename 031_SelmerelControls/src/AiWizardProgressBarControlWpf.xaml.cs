/*
 * A progress bar user control whose ProgressBarLabel reads and writes the Text of its
 * ProgressLabel element directly.
 */
using System.Windows.Controls;
using Selmerel.BaseControls;

namespace Selmerel.Controls;

public partial class AiWizardProgressBarControlWpf : BaseUserControlWPF
{
    public string ProgressBarLabel
    {
        get => ProgressLabel.Text;
        set => ProgressLabel.Text = value;
    }

    public AiWizardProgressBarControlWpf()
        => InitializeComponent();
}
