/*
 * Code-behind for the wizard's lite welcome dashboard; it sets the images of its four start-option
 * icons from IconManager.
 */
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Views;

public partial class WelcomeDashboardLiteView : BaseUserControlWPF
{
    public WelcomeDashboardLiteView()
    {
        InitializeComponent();

        // These assignments must come after InitializeComponent, because the named Image elements
        // exist only once the XAML has been loaded.
        StartAgentFromPreBuildTemp.Source = IconManager.GetImage(Localizable.Images.StartAgentFromPreBuildTemp);
        StartAgentFromScratch.Source = IconManager.GetImage(Localizable.Images.StartAgentFromScratch);
        StartAgentMagicIcon.Source = IconManager.GetImage(Localizable.Images.StartAgentMagicIcon);
        StartAgentArrowIcon.Source = IconManager.GetImage(Localizable.Images.StartAgentArrowIcon);
    }
}
