/*
 * Properties wizard page for correlation analysis that adds only page metadata.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage",
        Title = "Properties",
        Tooltip = "Properties")]
    public class WizardPageCorrelationAnalysis : WizardPageFlowBaseWPF
    {
    }
}
